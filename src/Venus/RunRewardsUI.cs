/*
 * Shows the rewards earned by a run: a currency widget per currency item and, if experience was
 * gained, an animated experience bar for the played character. On prepare-show it keeps the reward
 * container, clears the system's rewards, and sets the bar to the first step's starting state. On
 * show it animates the experience steps one after another, updating the level and power displays
 * on each level-up, then swaps the skip button for the continue button. Skip and back-button
 * presses cut the current step short through a shared flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.Powers;
using NORLAFEN.Venus.Backend;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
    public class RunRewardsUI : MonoBehaviour
    {
        /// <summary>
        /// Bar label as current/target, e.g. 40/100.
        /// </summary>
        private const string kExperienceProgressFormat = "{0}/{1}";
        private const string kExperienceTotalGainedFormat = "+{0}";

        [SerializeField]
        private Slice _slice = null;

        [Header("Config")]
        [SerializeField, Tooltip("Time in seconds that we'll use for animating the Experience progress bar")]
        private float _experienceProgressAnimationTime = 3f;

        [SerializeField, Tooltip("Time in seconds we'll wait for effects after updating level label")]
        private float _levelupWaitTime = 1f;

        /// <summary>
        /// Invoked once for each step that ends in a level-up, before the level-up wait.
        /// </summary>
        [Header("Events")]
        [SerializeField]
        private UnityEvent OnLeveledUp = null;

        /// <summary>
        /// Back-button channel, listened to only between prepare-show and prepare-hide.
        /// </summary>
        [SerializeField]
        private EventChannel _backHandlingEvent = null;

        [Header("Systems")]
        [SerializeField]
        private RunRewardSystem _runRewardSystem = null;
        [SerializeField]
        private CharacterInventorySystem _characterInventorySystem = null;

        [Header("Prefabs")]
        [SerializeField]
        private RewardPopupWidget _currencyRewardWidget = null;


        [Header("Controls")]
        [SerializeField]
        private Transform _currencyRewardWidgetParent = null;

        [SerializeField]
        private Transform _characterProgressElements = null;
        [SerializeField]
        private TextMeshProUGUI _characterNameLabel = null;
        [SerializeField]
        private Image _characterPortrait = null;
        [SerializeField]
        private ProgressBar _experienceProgressBar = null;
        [SerializeField]
        private TextMeshProUGUI _experienceProgressLabel = null;
        [SerializeField]
        private TextMeshProUGUI _experienceTotalGainedLabel = null;
        [SerializeField]
        private TextMeshProUGUI _characterLevelLabel = null;   
        [SerializeField]
        private PowerInfoDisplayUI _powerInfoDisplayPrimary = null;
        [SerializeField]
        private PowerInfoDisplayUI _powerInfoDisplaySecondary = null;
        [SerializeField]
        private NORLAFENButton _tapToSkipButton = null;
        [SerializeField]
        private NORLAFENButton _tapToContinueButton = null;

        private CharacterConfig _displayedCharacterConfig = null;
        /// <summary>
        /// Set on each prepare-show and read by the show handler and the animation.
        /// </summary>
        private RunRewardsContainer _rewardsContainer = null;

        /// <summary>
        /// Set by skip or back. It ends the current step's bar animation and level-up wait early,
        /// and is reset at the end of that step.
        /// </summary>
        private bool _skipStep = false;

        #region MonoBehaviour

        private void Awake()
        {
            // Checked only once in Awake; the result is logged but does not stop setup.
            if (!_runRewardSystem.HasRewardsOrExperienceGain)
            {
                Debug.LogError("RunRewardUI got opened, but we don't have rewards to show. Shold not happen.");
            }



            // Wire up events
            _tapToSkipButton.OnClick.AddListener(TapToSkipButton_OnClicked);

            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnShow += Slice_OnShow;
            _slice.OnPrepareHide += Slice_OnPrepareHide;
            _slice.OnHide += Slice_OnHide;
        }

        #endregion

        #region Handlers

        private void Slice_OnPrepareShow()
        {
            // Cache the data to be displayed
            _rewardsContainer = _runRewardSystem.RewardsContainer as RunRewardsContainer;

            // Clear rewards
            _runRewardSystem.ClearRewards();

            OwnedCharacter? ownedCharacterData = _characterInventorySystem.GetOwnedCharacter(_rewardsContainer.PlayedCharacterID);
            if (ownedCharacterData == null)
            {
                Debug.LogError("Unable to find owned character to level, should never happen!");
            }
            _displayedCharacterConfig = ownedCharacterData.Value.Config;
            _characterNameLabel.text = _displayedCharacterConfig.PrettyName;
            _characterPortrait.sprite = _displayedCharacterConfig.IconSprite;

            // Set up the rewards
            if (_rewardsContainer.HasItems)
            {
                foreach (CatalogItemWithAmount grantItem in _rewardsContainer.Items)
                {
                    if (grantItem.Item is CatalogItemCurrency)
                    {
                        // Currency rewards
                        CatalogItemCurrency currencyReward = grantItem.Item as CatalogItemCurrency;
                        // One widget is instantiated per currency item under the parent; other
                        // item types are only logged.
                        RewardPopupWidget rewardWidgetInstance = Instantiate(_currencyRewardWidget, _currencyRewardWidgetParent);
                        rewardWidgetInstance.Configure(grantItem.Amount.ToString(), currencyReward.Config.IconSprite);
                    }
                    else
                    {
                        Debug.LogWarningFormat("RunRewardsUI got an unhandled reward type '{0}' (won't be displayed)", grantItem.Item.GetType().ToString());
                    }
                }
            }

            // Set up the character experience part
            _characterProgressElements.gameObject.SetActive(_rewardsContainer.HasExperience);
            // The character progress elements are hidden when the run gave no experience, and the
            // bar and power setup is then skipped.
            if (_rewardsContainer.HasExperience)
            {
                // The bar starts at the first step's before value, e.g. 30 of 120 gives 0.25.
                ExperienceRewardStep firstStep = _rewardsContainer.ExperienceSteps[0];
                _characterLevelLabel.text = firstStep.Level.ToString();
                _experienceProgressBar.Value = (float)firstStep.ExperienceBefore / (float)firstStep.ExperienceTarget;
                _experienceProgressBar.UpdateVisuals();
                _experienceProgressLabel.text = string.Format(kExperienceProgressFormat, firstStep.ExperienceBefore, firstStep.ExperienceTarget);
                _experienceTotalGainedLabel.text = string.Format(kExperienceTotalGainedFormat, _rewardsContainer.TotalExperienceGained);
                
                // Set up the power info
                PowerConfig[] powers = new PowerConfig[2] { null, null };
                // Up to two powers for the current level fill the primary and secondary displays;
                // a missing slot gets null.
                List<PowerConfig> levelPowers = ownedCharacterData.Value.Config.PowerUpgrades.GetPowersForLevel(firstStep.Level);
                powers[0] = levelPowers.Count > 0 ? levelPowers[0] : null;
                powers[1] = levelPowers.Count > 1 ? levelPowers[1] : null;
                _powerInfoDisplayPrimary.Refresh(powers[0]);
                _powerInfoDisplaySecondary.Refresh(powers[1]);

                // Reorder the hierarchy so that the player panel is in the top (so pop-ups are rendered behind)
                _characterProgressElements.SetAsLastSibling();
            }

            // Each show starts with skip visible and continue hidden; EnableTapToContinue swaps
            // them at the end.
            _tapToSkipButton.gameObject.SetActive(true);
            _tapToContinueButton.gameObject.SetActive(false);
            
            // Added on each show and removed in prepare-hide, so back presses act only while this
            // view is up.
            _backHandlingEvent.AddListener(AndroidBackButton_OnClicked);
        }

        // Animate
        private void Slice_OnShow()
        {
            if (_rewardsContainer.HasExperience)
            {
                // Animate the experience gain step by step
                // Clone the list, because we'll be modifying it down the line
                List<ExperienceRewardStep> experienceSteps = new List<ExperienceRewardStep>();
                // A reversed copy lets each coroutine take the next chronological step from the
                // end with RemoveAt, leaving the container's list untouched.
                experienceSteps.AddRange(_rewardsContainer.ExperienceSteps);
                experienceSteps.Reverse(); // Start with the last step
                StartCoroutine(DoExperienceAnimationStep(experienceSteps));
            }
            else
            {
                // With no experience there is nothing to animate, so continue is offered at once.
                EnableTapToContinue();
            }
        }
        
        private void Slice_OnPrepareHide()
        {
            _backHandlingEvent.RemoveListener(AndroidBackButton_OnClicked);
        }

        // Back to launcher
        private void Slice_OnHide()
        {
            SignalDoneContext context;
            // Completion is signalled on hide through the done callback of the stored context, if
            // there is one.
            if (_slice.NavigationContext.TryGet(out context) && context != null)
            {
                context.OnDone();
            }
        }

        #endregion

        #region Experience Logic

        private IEnumerator DoExperienceAnimationStep(List<ExperienceRewardStep> steps)
        {
            // Each call animates one step over _experienceProgressAnimationTime seconds, then
            // chains a new coroutine for the next step.
            float experienceProgressStartTime = Time.time;
            float experienceProgressDelta = 0f;
            
            // Get the first step, remove it from the list
            int lastIndex = steps.Count - 1;
            // The list is reversed, so its last element is the earliest remaining step; e.g. steps
            // [A,B,C] arrive as [C,B,A] and A is taken first.
            ExperienceRewardStep currentStep = steps[lastIndex];
            steps.RemoveAt(lastIndex);

            _characterLevelLabel.text = currentStep.Level.ToString();

            // Normalize the values
            float normalizedExperienceBefore = (float)currentStep.ExperienceBefore / (float)currentStep.ExperienceTarget;
            float normalizedExperienceAfter = (float)currentStep.ExperienceAfter / (float)currentStep.ExperienceTarget;

            // The loop ends once the animation time has passed or skip is set. Each frame t is
            // elapsed time over duration, which Mathf.Lerp clamps to 1 if the last frame
            // overshoots.
            while (Time.time <= experienceProgressStartTime + _experienceProgressAnimationTime && !_skipStep)
            {
                // Calculate progression delta
                experienceProgressDelta = (Time.time - experienceProgressStartTime) / _experienceProgressAnimationTime;

                // Update the visuals
                _experienceProgressBar.Value = Mathf.Lerp(normalizedExperienceBefore, normalizedExperienceAfter, experienceProgressDelta);
                _experienceProgressBar.UpdateVisuals();
                // The label interpolates raw experience and rounds it, e.g. 40→100 at t=0.5 shows
                // 70/target.
                _experienceProgressLabel.text = string.Format(kExperienceProgressFormat, 
                    Mathf.RoundToInt(Mathf.Lerp(currentStep.ExperienceBefore, currentStep.ExperienceAfter, experienceProgressDelta)),
                    currentStep.ExperienceTarget);

                // Wait for the next frame to continue
                yield return null;
            }

            // Final values are written after the loop, so a skipped or overshooting animation
            // still ends exactly on the after value.
            _experienceProgressBar.Value = normalizedExperienceAfter;
            _experienceProgressBar.UpdateVisuals();
            _experienceProgressLabel.text = string.Format(kExperienceProgressFormat,
                    currentStep.ExperienceAfter,
                    currentStep.ExperienceTarget);
            
            // Did we level up in the end? Uh oh!
            if (currentStep.Leveled)
            {
                // A leveled step ends at the next level, so the label and powers show Level + 1.
                _characterLevelLabel.text = (currentStep.Level + 1).ToString();
                
                // Set up the power info
                PowerConfig[] powers = new PowerConfig[2] { null, null };
                List<PowerConfig> levelPowers = _displayedCharacterConfig.PowerUpgrades.GetPowersForLevel(currentStep.Level + 1);
                powers[0] = levelPowers.Count > 0 ? levelPowers[0] : null;
                powers[1] = levelPowers.Count > 1 ? levelPowers[1] : null;
                _powerInfoDisplayPrimary.Refresh(powers[0]);
                _powerInfoDisplaySecondary.Refresh(powers[1]);

                // Signal that we've leveled up
                OnLeveledUp.Invoke();

                float levelUpStartTime = Time.time;
                // Pause for level-up effects, which skip also cuts short.
                while (Time.time <= levelUpStartTime + _levelupWaitTime && !_skipStep)
                {
                    yield return null;
                }
            }

            // Reset skip step
            _skipStep = false;


            // The flag was reset just above, so a skip affects only the step it was pressed
            // during. The remaining steps chain into a fresh coroutine, and the last one enables
            // Tap to Continue.
            if (steps.Count > 0)
            {
                StartCoroutine(DoExperienceAnimationStep(steps));
            }
            else
            {
                // Show the Tap to Continue button now
                EnableTapToContinue();
            }
        }

        #endregion

        private void TapToSkipButton_OnClicked()
        {
            _skipStep = true;
        }

        private void AndroidBackButton_OnClicked()
        {
            // Back acts as skip while the animation runs and as the continue button once that is
            // shown.
            if (!_tapToContinueButton.gameObject.activeSelf)
            {
                TapToSkipButton_OnClicked();
            }
            else
            {
                // Invoking OnClick runs the continue button's listeners as if it were tapped.
                _tapToContinueButton.OnClick.Invoke();
            }
        }

        private void EnableTapToContinue()
        {
            _tapToSkipButton.gameObject.SetActive(false);
            _tapToContinueButton.gameObject.SetActive(true);
        }
    }
}
