/*
 * Pauses game time while a tutorial slice is shown and resumes it on hide, completing the
 * configured tutorial step at the same point. The continue button only navigates back. Completion
 * happens in the hide handler, so closing the slice any other way completes the step too.
 */
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class IngameTutorialStepSlice : MonoBehaviour
    {
        [SerializeField] private Slice _slice = null;

        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem = null;

        [SerializeField] private NORLAFENButton _continueButton = null;
        [Header("Controls")]
        [SerializeField] private TutorialStep _tutorialStep = TutorialStep.FirstPickups;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnHide += Slice_OnHide;
            _continueButton.OnClick.AddListener(Button_OnClick);
        }

        private void Slice_OnPrepareShow()
        {
            NorlafenTime.Instance.IsPaused = true;
        }

        private void Slice_OnHide()
        {
            NorlafenTime.Instance.IsPaused = false;
            _accountSystem.Get.CompleteTutorialStep(_tutorialStep);
        }

        private void Button_OnClick()
        {
            SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.GoBack();
        }
    }
}
