/*
 * Airborne state that applies lane-change velocity and then gravity each frame. After the move,
 * the motor's frontal impact check runs first; otherwise touching ground returns to running.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;
        
    public class FallingState : MotorState
    {
        public FallingState()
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

            if (impactState.Bottom)
            {
                _motor.SwitchState(_motor.StateRunning);
            }
        }
    }
}
