/*
 * Gravity-driven jump. Before the move it applies lane velocity and gravity. After the move it
 * tests frontal impact, then the motor's falling check, then a bottom contact that returns to
 * running; the first hit ends the frame.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class JumpingState : MotorState
    {
        public JumpingState()
        {

        }

        public override void OnPreControllerMove()
        {
            _motor.ApplyLaneChangeVelocity();
            _motor.ApplyGravity();
        }

        public override void OnPostControllerMove(ImpactFrameState impactState)
        {
            if (_motor.CheckFrontalImpact(impactState))
                return;

            if (_motor.CheckFalling())
                return;

            if (impactState.Bottom)
            {
                _motor.SwitchState(_motor.StateRunning);
            }
        }
    }
}
