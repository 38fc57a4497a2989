/*
 * Shows the revive tutorial elements only while the first-revive step is Started, checked on each
 * slice prepare-show. Clicking the button completes the step, raises the revive-started event
 * channel and navigates back.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class ReviveTutorialSlice : MonoBehaviour
    {
        [SerializeField] private Slice _slice = null;

        [Header("Events")]
        [SerializeField] private EventChannel _onPlayerStartedRevive = null;

        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem = null;

        [Header("Controls")]
        [SerializeField] private NORLAFENButton _firstLevelButton = null;
        [SerializeField] private GameObject[] _tutorialActiveRoots = null;

        private const TutorialStep kTutorialStep = TutorialStep.FirstRevive;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _firstLevelButton.OnClick.AddListener(Button_OnClick);
        }

        private void Slice_OnPrepareShow()
        {
            bool tutorialActivated = _accountSystem.Get.GetTutorialState(TutorialStep.FirstRevive) == TutorialStepState.Started;
            foreach(var activeRoot in _tutorialActiveRoots)
            {
                activeRoot.SetActive(tutorialActivated);
            }
        }

        private void Button_OnClick()
        {
            _accountSystem.CompleteTutorialStep(TutorialStep.FirstRevive);
            // The step is completed before the event is raised, so anything the event triggers
            // runs after completion.
            _onPlayerStartedRevive.Raise();

            SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.GoBack();
        }
    }
}
