/*
 * Resolves which character config the run uses and reports the session start, with the current
 * level, to the stats tracker. The character selected on the account is looked up first. The first
 * pet is the fallback when no config is found, and a quick-play character asset overrides both
 * when one exists.
 */
using NORLAFEN.Common;

using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.Venus.Analytics;

using UnityEngine;

namespace NORLAFEN.Venus
{
	public class RunStateStartSession : StateBehaviour
	{
        [SerializeField]
        private MapSystem _mapSystem;

		[SerializeField]
		private GameDataSystem _gameDataSystem;
		
		[SerializeField]
		private AccountSystem _accountSystem;
		
		[SerializeField]
		private RunStatsTracker _statsTracker;

		public override void StateEntry()
		{
			base.StateEntry();
			Debug.Log("Run State - Start Session");

			CharacterConfig characterConfig = _gameDataSystem.Config.GetCharacterConfig(_accountSystem.AccountInfo.Get.SelectedCharacterID);

			// Fallback on the default pet
		    if (characterConfig == null)
		    {
		        // Assumes the pets list has at least one entry.
		        characterConfig = _gameDataSystem.Config.Pets[0];
		    }

		    // Overwrite the characterconfig with the quickplay asset, if it exists.
		    QuickPlayCharacterConfig quickPlayCharacter = QuickPlayManager<CharacterConfig, QuickPlayCharacterConfig>.GetOrCreateInstance();

            if (quickPlayCharacter != null && quickPlayCharacter.QuickPlayAsset != null)
            {
                characterConfig = quickPlayCharacter.QuickPlayAsset;
            }

            _statsTracker.RunSessionStarted(_mapSystem.CurrentLevelInfo, characterConfig);
		}

	}
}
