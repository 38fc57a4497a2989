/*
 * Runs the level-up rewards screen: on prepare-show it takes the pending rewards from the reward
 * system, spawns a popup widget per currency reward, and sets the level label and slider to the
 * first experience step. When shown, it animates each experience step in turn, bumping the level
 * label and firing OnLeveledUp on steps that level up, then swaps the skip button for the continue
 * button. A shared skip flag, set by the skip button or the back event, cuts short the current
 * step's animation or wait. The back listener is added on prepare-show and removed on
 * prepare-hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.Backend;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
    public class PlayerRewardsUI : MonoBehaviour
    {
        const string kExperienceProgressFormat = "{0}/{1}";
        const string kExperienceTotalGainedFormat = "+{0}";

        [SerializeField] Slice _slice = default;

        [Header("Config")]
        [SerializeField]
        [Tooltip("Time in seconds that we'll use for animating the Experience progress bar")]
        float _experienceProgressAnimationTime = 3f;
        [SerializeField]
        [Tooltip("Time in seconds we'll wait for effects after updating level label")]
        float _levelupWaitTime = 1f;


        [Header("Events")]
        [SerializeField] UnityEngine.Events.UnityEvent OnLeveledUp = default;
        [SerializeField] EventChannel _backHandlingEvent = default;
        
        [Header("Systems")]
        [SerializeField] PlayerRewardSystem _playerRewardSystem = default;
        
        [Header("Prefabs")]
        [SerializeField] RewardPopupWidget _currencyRewardWidget = default;
        
        [Header("Controls")]
        [SerializeField] Transform _currencyRewardWidgetParent = default;

        [SerializeField] TextMeshProUGUI _levelLabel = default;
        
        [SerializeField] Slider _experienceSlider = default;
        
        [SerializeField] NORLAFENButton _tapToSkipButton = default;
        [SerializeField] NORLAFENButton _tapToContinueButton = default;

        RewardsContainer _rewardsContainer;

        /// <summary>
        /// Set by a skip tap and cleared at the end of each step, so one tap shortens only the step
        /// in progress.
        /// </summary>
        bool _skipStep = false;

        private void Awake() {
            if (!_playerRewardSystem.DidLevelUp) {
                Debug.LogError("PlayerRewardsUI got opened, but we did not level up. Shold not happen.");
            }

            _tapToSkipButton.OnClick.AddListener(TapToSkipButton_OnClicked);

            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnShow += Slice_OnShow;
            _slice.OnPrepareHide += Slice_OnPrepareHide;
            _slice.OnHide += Slice_OnHide;
        }

        private void Slice_OnPrepareShow() {
            _rewardsContainer = _playerRewardSystem.RewardsContainer;
            // The container is read into the field before the system is asked to clear its
            // rewards.
            _playerRewardSystem.ClearRewards();

            if (_rewardsContainer.HasItems) {
                foreach (var it in _rewardsContainer.Items) {
                    // Only currency items get a widget; any other type is logged and not shown.
                    if (it.Item is Venus.CatalogItemCurrency) {
                        Venus.CatalogItemCurrency currency = it.Item as Venus.CatalogItemCurrency;
                        RewardPopupWidget widget = Instantiate(_currencyRewardWidget, _currencyRewardWidgetParent);
                        widget.Configure(it.Amount.ToString(), currency.Config.IconSprite);
                    } else {
                        Debug.LogWarningFormat("PlayerRewardsUI got an unhandled reward type '{0}' (won't be displayed)", it.Item.GetType().ToString());
                    }
                }
            }

            if (_rewardsContainer.HasExperience) {
                ExperienceRewardStep firstStep = _rewardsContainer.ExperienceSteps[0];
                _levelLabel.text = firstStep.Level.ToString();
                // Starts the slider where the first step begins: 40 of a 100 target gives 0.4.
                _experienceSlider.normalizedValue = (float)firstStep.ExperienceBefore / (float)firstStep.ExperienceTarget;
            }
            
            _tapToSkipButton.gameObject.SetActive(true);
            _tapToContinueButton.gameObject.SetActive(false);
            _backHandlingEvent.AddListener(AndroidBackButton_OnClicked);
        }

        private void Slice_OnShow() {
            if (_rewardsContainer.HasExperience) {
                List<ExperienceRewardStep> steps = new List<ExperienceRewardStep>();
                steps.AddRange(_rewardsContainer.ExperienceSteps);
                // Reversed so each animation step can take the last entry; steps A, B, C become C,
                // B, A and are played as A, then B, then C.
                steps.Reverse();
                StartCoroutine(DoExperienceAnimationStep(steps));
            } else {
                EnableTapToContinue();
            }
        }

        private void Slice_OnPrepareHide() {
            _backHandlingEvent.RemoveListener(AndroidBackButton_OnClicked);
        }

        private void Slice_OnHide() {
            SignalDoneContext signalContext;
            // The screen that opened this one may pass a SignalDoneContext to be told when it has
            // been hidden.
            if (_slice.NavigationContext.TryGet<SignalDoneContext>(out signalContext)) {
                if (signalContext != null) {
                    signalContext.OnDone.Invoke();
                }
            }
        }

        /// <summary>
        /// Animates one step and starts a new coroutine for the remaining ones. The slider moves
        /// linearly from ExperienceBefore to ExperienceAfter over the animation time, both divided
        /// by ExperienceTarget, so before 40, after 90 and target 100 go from 0.4 toward 0.9, then
        /// snap to 0.9 on completion or skip.
        /// </summary>
        private IEnumerator DoExperienceAnimationStep(List<ExperienceRewardStep> steps) {
            float experienceProgressStartTime = Time.time;
            float experienceProgressDelta = 0f;

            int lastIndex = steps.Count - 1;
            ExperienceRewardStep currentStep = steps[lastIndex];
            steps.RemoveAt(lastIndex);
            _levelLabel.text = currentStep.Level.ToString();

            float normalizedExperienceBefore = ((float)currentStep.ExperienceBefore) / ((float)currentStep.ExperienceTarget);
            float normalizedExperienceAfter = ((float)currentStep.ExperienceAfter) / ((float)currentStep.ExperienceTarget);

            //While Time
            while (Time.time <= (experienceProgressStartTime + _experienceProgressAnimationTime) && !_skipStep) {
                experienceProgressDelta = (Time.time - experienceProgressStartTime) / _experienceProgressAnimationTime;
                _experienceSlider.normalizedValue = Mathf.Lerp(normalizedExperienceBefore, normalizedExperienceAfter, experienceProgressDelta);
                yield return null;
            }

            _experienceSlider.normalizedValue = normalizedExperienceAfter;

            // A levelling step shows the next level number and then waits for effects, unless
            // skipped.
            if (currentStep.Leveled) {
                _levelLabel.text = (currentStep.Level + 1).ToString();
                OnLeveledUp.Invoke();

                float levelUpStartTime = Time.time;
                while (Time.time <= (levelUpStartTime + _levelupWaitTime) && !_skipStep) {
                    yield return null;
                }
            }

            //reset _skipStep
            _skipStep = false;

            if (steps.Count > 0) {
                StartCoroutine(DoExperienceAnimationStep(steps));
            } else {
                EnableTapToContinue();
            }
        }

        private void TapToSkipButton_OnClicked() {
            _skipStep = true;
        }
        private void AndroidBackButton_OnClicked() {
            // While the continue button is hidden the steps are still playing, so back acts as
            // skip; afterwards it navigates back.
            if (!_tapToContinueButton.gameObject.activeSelf) {
                TapToSkipButton_OnClicked();
            } else {
                SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.GoBack();
            }
        }

        private void EnableTapToContinue() {
            _tapToSkipButton.gameObject.SetActive(false);
            _tapToContinueButton.gameObject.SetActive(true);
        }
    }
}
