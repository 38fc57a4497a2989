/*
 * Shows the free-spin tutorial elements only while the first-extend-spin step is Started, checked
 * on each slice prepare-show. Clicking the free-spin button completes the step, raises the
 * free-spin event channel and hides the tutorial elements at once.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class PitySpinnerTutorialSlice : MonoBehaviour
    {
        [SerializeField] private Slice _slice = null;

        [Header("Events")]
        [SerializeField] EventChannel _freeSpinEvent = null;

        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem = null;

        [Header("Controls")]
        [SerializeField] private NORLAFENButton _freeSpinButton = null;
        [SerializeField] private GameObject[] _tutorialActiveRoots = null;

        private const TutorialStep kTutorialStep = TutorialStep.FirstExtendSpin;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _freeSpinButton.OnClick.AddListener(Button_OnClick);
        }

        private void Slice_OnPrepareShow()
        {
            bool tutorialActivated = _accountSystem.Get.GetTutorialState(TutorialStep.FirstExtendSpin) == TutorialStepState.Started;
            SetActiveState(tutorialActivated);
        }

        private void Button_OnClick()
        {
            _accountSystem.CompleteTutorialStep(TutorialStep.FirstExtendSpin);
            _freeSpinEvent.Raise();

            // The click does not navigate away, so the elements are hidden here. Otherwise they
            // would stay on until the next prepare-show.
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
