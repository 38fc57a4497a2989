/*
 * Shows the unlock-endless-castle tutorial elements only while that step is Started, checked on
 * each slice prepare-show. Clicking continue completes the step, adds the collect-characters step
 * and hides the elements at once, since the click does not navigate.
 */
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class UnlockCastleTutorial :  MonoBehaviour
    {
        [SerializeField] private Slice _slice = null;

        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem = null;

        [Header("Controls")]
        [SerializeField] private NORLAFENButton _continueButton = null;
        [SerializeField] private GameObject[] _tutorialActiveRoots = null;

        private const TutorialStep kTutorialStep = TutorialStep.ExplainUnlockEndlessCastle;
        private const TutorialStep kTutorialStepToAddOnDone = TutorialStep.ExplainCollectCharacters;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _continueButton.OnClick.AddListener(Button_OnClick);
        }

        private void Slice_OnPrepareShow()
        {
            bool tutorialActivated = _accountSystem.Get.GetTutorialState(TutorialStep.ExplainUnlockEndlessCastle) == TutorialStepState.Started;
            SetActiveState(tutorialActivated);
        }

        private void Button_OnClick()
        {
            _accountSystem.CompleteTutorialStep(TutorialStep.ExplainUnlockEndlessCastle);
            // The collect-characters step is added only after the current step is completed, which
            // chains the two tutorials. Its slice shows its elements only once that step reads
            // Started.
            _accountSystem.Get.AddTutorialStep(TutorialStep.ExplainCollectCharacters);

            SetActiveState(false);
        }

        private void SetActiveState(bool state)
        {
            foreach(var activeRoot in _tutorialActiveRoots)
            {
                activeRoot.SetActive(state);
            }
        }
    }
}
