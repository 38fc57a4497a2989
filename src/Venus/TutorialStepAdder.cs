/*
 * Adds the configured tutorial step to the account each time the assigned slice hides.
 */
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class TutorialStepAdder : MonoBehaviour
    {
        [SerializeField] private Slice _slice = null;

        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem = null;

        [Header("Controls")]
        [SerializeField] private TutorialStep _stepToAdd = TutorialStep.None;

        private void Awake()
        {
            _slice.OnHide += Slice_OnHide;
        }

        private void Slice_OnHide()
        {
            // This runs on every hide, so each hide calls AddTutorialStep again. The default step
            // is None.
            _accountSystem.Get.AddTutorialStep(_stepToAdd);
        }
    }
}
