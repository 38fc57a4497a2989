/*
 * Pauses game time while the character-powers tutorial slice is shown and resumes it when the
 * slice hides. Hiding also completes the tutorial step, so the step counts as done however the
 * slice is left. The continue button activates the main character's powers and then navigates
 * back.
 */
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class IngamePowerTutorialSlice : MonoBehaviour
    {
        [SerializeField] private Slice _slice = null;

        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem = null;
        [SerializeField] private MainCharacterSystem _mainCharacterSystem = null;

        [Header("Controls")]
        [SerializeField] private NORLAFENButton _continueButton = null;

        private const TutorialStep kTutorialStep = TutorialStep.ExplainCharacterPowers;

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
            _accountSystem.Get.CompleteTutorialStep(TutorialStep.ExplainCharacterPowers);
        }

        private void Button_OnClick()
        {
            CharacterPower power = _mainCharacterSystem.MainCharacter.Power;
            // Powers are activated before navigating back, while time is still paused.
            power.ActivatePowers();

            SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.GoBack();
        }
    }
}
