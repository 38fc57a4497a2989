/*
 * Holds the saved data for one account: selected character, map and level, energy, session count,
 * achievement progress, a first-startup timestamp and tutorial progress. Tutorial progress is
 * stored in a dictionary keyed by step, and a step that is not in the dictionary counts as
 * NotStarted. Bootstrap fills in a new account from the game config and marks the starting
 * tutorial steps as Started.
 */
using System;
using System.Collections.Generic;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Achievements;
using UnityEngine;


namespace NORLAFEN.Venus
{
    [Serializable]
    public class AccountInfo
    {
        public string SelectedCharacterID = string.Empty;
        public string SelectedMapID = String.Empty;
        public DateTime PetFoodChargeInitiatedTime = new DateTime(0);
        
        public LevelType SelectedLevelType;
        public int SelectedLevelIndex;
        
        public int Energy;
        public int SessionNumber;

        public Dictionary<string, AchievementProgress> AchievementsProgress = new Dictionary<string, AchievementProgress>();
        
        public string FirstStartupTimestamp = "0001/01/01-00:00:00.000";

        public Dictionary<TutorialStep, TutorialStepState> TutorialSteps = new Dictionary<TutorialStep, TutorialStepState>();

        /// <summary>
        /// A missing step reads as NotStarted, so callers do not need the key to exist.
        /// </summary>
        public TutorialStepState GetTutorialState(TutorialStep step)
        {
            if (TutorialSteps.TryGetValue(step, out TutorialStepState stepState))
            {
                return stepState;
            }

            return TutorialStepState.NotStarted;
        }

        /// <summary>
        /// Only changes NotStarted to Started. A Started step is left unchanged, and a Completed
        /// step is not changed but logs a warning.
        /// </summary>
        public void AddTutorialStep(TutorialStep step)
        {
            TutorialStepState state = GetTutorialState(step);

            if (state == TutorialStepState.NotStarted)
            {
                TutorialSteps[step] = TutorialStepState.Started;
                Debug.Log($"Tutorial: Starting {step}");
            }
            else if (state == TutorialStepState.Completed)
            {
                Debug.LogWarning($"User have already completed tutorial {step}");
            }
        }

        /// <summary>
        /// Sets Completed whatever the previous state was, including for a step that was never
        /// added.
        /// </summary>
        public void CompleteTutorialStep(TutorialStep step)
        {
            TutorialSteps[step] = TutorialStepState.Completed;
            Debug.Log($"Tutorial: Completing {step}");
        }
        public void ResetTutorialStates()
        {
            // The keys are copied into a list first so the dictionary is not being iterated while
            // it is written to. Every step keeps its entry and is set back to NotStarted.
            var steps = new List<TutorialStep>(TutorialSteps.Keys);
            foreach (var step in steps)
            {
                TutorialSteps[step] = TutorialStepState.NotStarted;
            }
        }

        /// <summary>
        /// Requires at least one entry in config.Maps. If there are no pets, no character is
        /// selected. Energy starts at the config's bootstrap value, and the pet-food charge time
        /// starts at the current UTC time.
        /// </summary>
        public void Bootstrap(GameConfig config)
        {
            SelectedCharacterID = config.Pets.Length <= 0 ? string.Empty : config.Pets[0].ID;
            SelectedMapID = config.Maps[0].ID;

            PetFoodChargeInitiatedTime = DateTime.UtcNow;
            Energy = config.EnergyBootstrapValue;
			
			// On a new account each of these steps goes from NotStarted to Started. If Bootstrap
			// runs on an account that already has progress, Completed steps stay Completed.
			AddTutorialStep(TutorialStep.SelectFirstLevel);
            AddTutorialStep(TutorialStep.FirstPickups);
            AddTutorialStep(TutorialStep.ExplainCharacterPowers);
            AddTutorialStep(TutorialStep.FirstEndOfLevel);
            AddTutorialStep(TutorialStep.FirstRevive);
            AddTutorialStep(TutorialStep.FirstExtendSpin);
        }
    }
}
