/*
 * Shows a tutorial view when the character comes near, but only while the configured tutorial step
 * is Started. Awake checks that state once and subscribes to the ProximityTrigger when it holds;
 * otherwise it deactivates the object.
 */
using UnityEngine;
using NORLAFEN.Venus;
using NORLAFEN.Components.UI;
using NORLAFEN.RunnerCore.Character;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class TutorialTrigger : MonoBehaviour
    {
        [SerializeField]
        private TutorialStep _tutorialStep;

        [SerializeField]
        private AccountSystem _accountSystem;

        [SerializeField]
        private ViewConfig _turoialView;

        private void Awake()
        {
            var shouldEnable = _accountSystem.Get.GetTutorialState(_tutorialStep) == TutorialStepState.Started;

            if(shouldEnable)
            {
                var prox = GetComponent<ProximityTrigger>();
                prox.OnCharacterEnter.AddListener(CharacterTrigger_OnCharacterEnter);
            }

            // Awake runs only once, so if the step was not Started, the object stays inactive and
            // the state is not checked again here.
            gameObject.SetActive(shouldEnable);        
        }

        void Reset()
        {
            var trigger = GetComponent<ProximityTrigger>();
            if (trigger == null)
            {
                gameObject.AddComponent<ProximityTrigger>();
            }
        }

        void CharacterTrigger_OnCharacterEnter(CharacterMotor motor)
        {
            if (motor != null)
            {
                _turoialView.NavigateToHere();
            }
        }
    }
}
