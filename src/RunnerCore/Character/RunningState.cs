/*
 * Default grounded state. It applies gravity and lane velocity each frame and accelerates forward
 * only while grounded. After the move it checks frontal impact, then snaps to the ground and
 * checks falling.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class RunningState : MotorState
    {
        public RunningState()
        {

        }

        public override void OnPreControllerMove()
        {
            _motor.ApplyGravity();
            _motor.ApplyLaneChangeVelocity();

            if (_motor.Grounded)
                _motor.AccelerateToTargetSpeed();
        }

        public override void OnPostControllerMove(ImpactFrameState impactState)
        {
            if (_motor.CheckFrontalImpact(impactState))
                return;

            _motor.StickToGround();

            if (_motor.CheckFalling())
                return;
        }
    }
}
