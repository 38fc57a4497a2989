/*
 * Shows the leaderboard for the level carried in the slice's PlayLevelContext. On show it resolves
 * the map config and then the level config from game data, checking each step and logging and
 * stopping on any miss. It then requests the board and shows a spinner while the request runs; the
 * result builds one row per entry under the content transform. Spawned rows are destroyed on hide
 * and before each repopulation.
 */
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// A component to handle displaying a leaderboard
	/// </summary>
	public class LeaderboardDisplayUI : MonoBehaviour
	{
		/// <summary>
		/// Rows spawned by PopulateEntries; ClearEntries destroys exactly these and then empties
		/// the list.
		/// </summary>
		private List<LeaderboardDisplayEntryFragmentUI> _entryDisplays =//
			new List<LeaderboardDisplayEntryFragmentUI>();

		[SerializeField]
		private Slice _slice;

		[Header("Systems")]
		[SerializeField]
		private GameDataSystem _gameDataSystem;

		[SerializeField]
		private LeaderboardSystem _leaderboardSystem;

		[Header("Prefabs")]
		[SerializeField]
		private LeaderboardDisplayEntryFragmentUI _entryDisplayPrefab;

		[Header("Elements")]
		[SerializeField]
		private RectTransform _entryDisplayContent;

		[SerializeField]
		private GameObject _labelNoEntries;

		[SerializeField]
		private GameObject _imageSpinner;

		private void Awake()
		{
			_slice.OnPrepareShow += Slice_OnPrepareShow;
			_slice.OnPrepareHide += Slice_OnPrepareHide;
		}

		private void Slice_OnPrepareShow()
		{
			// Both indicators start hidden, so an early return on a config error leaves neither
			// the spinner nor the empty label showing.
			_labelNoEntries.SetActive(false);
			_imageSpinner.SetActive(false);

			PlayLevelContext levelContext = _slice.NavigationContext.Get<PlayLevelContext>();

			MapConfig mapConfig = _gameDataSystem.Config.GetMap(levelContext.LevelInfo.MapName);

			if (null == mapConfig)
			{
				Log.Default.LogErrorFormat("Unable to find map with name: {0}", levelContext.LevelInfo.MapName);
				return;
			}

			LevelConfig[] levelsForType = mapConfig.GetLevelsForType(levelContext.LevelInfo.LevelType);

			if (null == levelsForType)
			{
				Log.Default.LogErrorFormat("Unable to find get levels for map {0}", mapConfig.ID);
				return;
			}

			// The index is checked against the array length before indexing. For example, with 3
			// levels of this type, index 3 logs an error and returns instead of reading past the
			// end.
			if (levelsForType.Length <= levelContext.LevelInfo.LevelIndex)
			{
				Log.Default.LogErrorFormat//
				(
					"Unable to find level with index: {0} in map: {1}, index too high",
					levelContext.LevelInfo.LevelIndex,
					mapConfig.ID
				);

				return;
			}

			LevelConfig levelConfig = levelsForType[levelContext.LevelInfo.LevelIndex];

			if (null == levelConfig)
			{
				Log.Default.LogErrorFormat//
				(
					"Unable to find level with index: {0} in map: {1}",
					levelContext.LevelInfo.LevelIndex,
					mapConfig.ID
				);

				return;
			}

			_imageSpinner.SetActive(true);

			// The board is keyed by the map ID and the level config's asset name, not by the level
			// index.
			_leaderboardSystem.GetLevelLeaderboard(mapConfig.ID, levelConfig.name).Then//
				(
					promise  =>
					{
						if (promise.Rejected)
						{
							Log.Default.LogErrorFormat//
							(
								"Unable to retrive leaderboards for level: {0} in map: {1}, error was: {2}",
								levelConfig.name,
								mapConfig.ID,
								promise.Error
							);

							// A failed request is shown as an empty board, so the no-entries label
							// appears instead of a blank list.
							PopulateEntries(new LeaderboardEntry[0]);
						}
						else
						{
							PopulateEntries(promise.Value.Entries);
						}

						// The spinner is hidden after either outcome, once rows or the empty label
						// are in place.
						_imageSpinner.SetActive(false);
					}
				);
		}

		private void Slice_OnPrepareHide()
		{
			ClearEntries();
		}

		private void PopulateEntries(LeaderboardEntry[] entries)
		{
			ClearEntries();

			_labelNoEntries.gameObject.SetActive(0 == entries.Length);

			foreach (LeaderboardEntry entry in entries)
			{
				LeaderboardDisplayEntryFragmentUI entryDisplay =//
					Instantiate(_entryDisplayPrefab, _entryDisplayContent);

				entryDisplay.Setup(entry);
				_entryDisplays.Add(entryDisplay);
			}
		}

		/// <summary>
		/// Destroying the row objects and clearing the list together keeps the list matching the
		/// rows that actually exist.
		/// </summary>
		private void ClearEntries()
		{
			foreach (LeaderboardDisplayEntryFragmentUI entry in _entryDisplays)
				Destroy(entry.gameObject);

			_entryDisplays.Clear();
		}
	}
}
