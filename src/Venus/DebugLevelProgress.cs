/*
 * Adds a Level Progress debug category whose buttons change progression for the selected map
 * through the backend API, then refresh local progression. Each button reads the selected map ID
 * when clicked, not at setup. The four unlock buttons look up the map's config and stop if it is
 * missing. They pass the normal level-type string with a count and a last argument of 0 or 3. Two
 * more buttons save or reload account data and log the outcome.
 */
using UnityEngine;
using NORLAFEN.Venus.Backend;
using NORLAFEN.Components.Logging;
using NORLAFEN.Common;

namespace NORLAFEN.Venus
{
	public class DebugLevelProgress : DebugEntry 
	{
		private const string kCategoryName = "Level Progress";

		[SerializeField]
		private AccountSystem _accountSystem;

		[SerializeField]
		private GameDataSystem _gameDataSystem;

		[SerializeField]
		private ProgressionSystem _progressionSystem;

		public override void SetupCategory( DebugMenuSlice s )
		{
			s.AddButtonDisplay( kCategoryName, "Reset Level Progress", () =>
			{
				string currentMapName = _accountSystem.Get.SelectedMapID;

				// RefreshMapProgression runs in the promise continuation, after the backend reset
				// call.
				BackendSystem.API.ResetMapProgression( currentMapName ).Then( promise => 
				{
					_progressionSystem.RefreshMapProgression();
				});
			});

			s.AddButtonDisplay( kCategoryName, "Unlock Next Level", () => 
			{ 
				string currentMapName = _accountSystem.Get.SelectedMapID;

				MapConfig mapConfig = _gameDataSystem.Config.GetMap( currentMapName );

				if( mapConfig == null )
				{
					Log.Meta.LogErrorFormat( "currentMapName: {0} does not exist", currentMapName );
					return;
				}

				// Defaults to 0 when the map has no progress entry yet, so the call passes 1. With
				// 4 levels completed it passes 5.
				int levelsCompleted = 0;
				MapProgress mapProgress = _progressionSystem.MapProgression.GetProgressForMap( currentMapName );

				if( mapProgress != null )
				{
					levelsCompleted = mapProgress.LevelsCompleted;
				}

				BackendSystem.API.UnlockLevelsInMapProgression( 
					currentMapName, 
					BackendHelper.MakeLevelTypeStringFromLevelType( LevelType.Normal, false ), 
					levelsCompleted + 1, 
					0 ).Then( promise => 
					{
						_progressionSystem.RefreshMapProgression();
					});
			});

			s.AddButtonDisplay( kCategoryName, "Unlock ALL levels", () => 
			{ 
				string currentMapName = _accountSystem.Get.SelectedMapID;

				MapConfig mapConfig = _gameDataSystem.Config.GetMap( currentMapName );

				if( mapConfig == null )
				{
					// Unlike Unlock Next Level, a missing map config here returns without logging.
					return;
				}

				// Last index of the level array: a map with 20 levels gives 19.
				int levelIndex = mapConfig.Levels.Length - 1;

				var waitGroup = new WaitGroup<Error>();
				// The single backend request is added to a wait group, and the refresh is chained
				// on the group.
				waitGroup.Add( BackendSystem.API.UnlockLevelsInMapProgression( currentMapName, BackendHelper.MakeLevelTypeStringFromLevelType( LevelType.Normal, false ), levelIndex, 0 ) );
				waitGroup.Then( p => 
				{
					_progressionSystem.RefreshMapProgression();
				});
			});

			s.AddButtonDisplay( kCategoryName, "Unlock ALL levels and grant 3 stars", () => 
			{ 
				string currentMapName = _accountSystem.Get.SelectedMapID;

				MapConfig mapConfig = _gameDataSystem.Config.GetMap( currentMapName );

				if( mapConfig == null )
				{
					return;
				}

				int lastLevelIndex = mapConfig.Levels.Length - 1;

				var waitGroup = new WaitGroup<Error>();
				// Same request as Unlock ALL levels, but with 3 as the last argument instead of 0.
				waitGroup.Add( BackendSystem.API.UnlockLevelsInMapProgression( currentMapName, BackendHelper.MakeLevelTypeStringFromLevelType( LevelType.Normal, false ), lastLevelIndex, 3 ) );
				waitGroup.Then( p => 
				{
					_progressionSystem.RefreshMapProgression();
				});
			});

			s.AddButtonDisplay( kCategoryName, "Give 3 STARS for ALL UNLOCKED levels", () => 
			{ 
				string currentMapName = _accountSystem.Get.SelectedMapID;

				MapConfig mapConfig = _gameDataSystem.Config.GetMap( currentMapName );

				if( mapConfig == null )
				{
					Log.Meta.LogErrorFormat( "currentMapName: {0} does not exist", currentMapName );
					return;
				}

				int levelsCompleted = 0;
				MapProgress mapProgress = _progressionSystem.MapProgression.GetProgressForMap( currentMapName );

				if( mapProgress != null )
				{
					levelsCompleted = mapProgress.LevelsCompleted;
				}

				var waitGroup = new WaitGroup<Error>();
				// Passes the completed count itself, not count + 1 as Unlock Next Level does, with
				// 3 as the last argument.
				waitGroup.Add( BackendSystem.API.UnlockLevelsInMapProgression( currentMapName, BackendHelper.MakeLevelTypeStringFromLevelType( LevelType.Normal, false ), levelsCompleted, 3 ) );
				waitGroup.Then( p => 
				{
					_progressionSystem.RefreshMapProgression();
				});
			});


			s.AddButtonDisplay( kCategoryName, "Save to Backend", () => 
			{
				_accountSystem.SaveAccountData().Then( promise => 
				{
					// A rejected promise logs its error, otherwise success is logged. No local
					// state is changed here.
					if( promise.Rejected )
					{
						Log.Default.LogErrorFormat("Error while saving account info: {0}", promise.Error);
					}
					else
					{
						Log.Default.LogFormat("Account info was synced");
					}	
				});
			});

			s.AddButtonDisplay( kCategoryName, "Restore from Backend", () => 
			{
				// Same logging pattern as the save button, wrapped around the account refresh.
				_accountSystem.RefreshAccountData().Then( promise => 
				{
					if( promise.Rejected )
					{
						Log.Default.LogErrorFormat("Error while restoring account info: {0}", promise.Error);
					}
					else
					{
						Log.Default.LogFormat("Account info was restored");
					}	
				});
			});
		}
	} 
}
