/*
 * Shows this slice's tutorial elements only while the collect-characters tutorial step is Started,
 * checked each time the slice prepares to show. Clicking the open-character-screen button
 * completes that step and then navigates to the character screen.
 */
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class CollectCharactersTutorialSlice : MonoBehaviour
    {
        [SerializeField] private Slice _slice = null;

        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem = null;

        [Header("Controls")]
        [SerializeField] private NORLAFENButton _openCharacterScreenButton = null;
        [SerializeField] private ViewConfig _characterScreen = null;
        [SerializeField] private GameObject[] _tutorialActiveRoots = null;

        private const TutorialStep kTutorialStep = TutorialStep.ExplainCollectCharacters;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _openCharacterScreenButton.OnClick.AddListener(Button_OnClick);
        }

        private void Slice_OnPrepareShow()
        {
            bool tutorialActivated = _accountSystem.Get.GetTutorialState(TutorialStep.ExplainCollectCharacters) == TutorialStepState.Started;
            // The state is only read here, so a step completed while the slice is visible leaves
            // the roots on until the next prepare-show.
            foreach(var activeRoot in _tutorialActiveRoots)
            {
                activeRoot.SetActive(tutorialActivated);
            }
        }

        private void Button_OnClick()
        {
            _accountSystem.CompleteTutorialStep(TutorialStep.ExplainCollectCharacters);
            _characterScreen.NavigateToHere();
        }
    }
}
