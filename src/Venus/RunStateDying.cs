/*
 * On entering the dying state, clears the hoop color, removes all non-permanent powers and
 * finishes the score streak. On each update the character keeps moving and the camera keeps
 * following.
 */
using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class RunStateDying : StateBehaviour
    {
        [SerializeField] private MainCharacterSystem _mainCharacterSystem;
        [SerializeField] private PowerSystem _powerSystem;

        public override void StateEntry()
        {
            base.StateEntry();

            Debug.Log("Run State - Dying");
            _mainCharacterSystem.MainCharacter.Score.HoopColor = ColorType.None;
            _powerSystem.RemoveAllNonPermanentPowers();
            _mainCharacterSystem.MainCharacter.Score.FinishStreak();
        }

        public override void StateUpdate()
        {
            base.StateUpdate();
            _mainCharacterSystem.MainCharacter.Motor.UpdateMovement();
            _mainCharacterSystem.RunnerCameraController.UpdateCamera();
        }
    }
}
