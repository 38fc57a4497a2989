/*
 * Pulls the character down under gravity while allowing lane changes. A ground contact switches to
 * rolling, unless the motor's frontal impact check ends the frame first.
 */
namespace NORLAFEN.RunnerCore.Character
{
    public class DivingState : MotorState
    {
        public DivingState()
        {

        }

        public override void OnPreControllerMove()
        {
            _motor.ApplyGravity();
            _motor.ApplyLaneChangeVelocity();
        }

        public override void OnPostControllerMove(ImpactFrameState impactState)
        {
            if (_motor.CheckFrontalImpact(impactState))
                return;

            if (impactState.Bottom)
            {
                _motor.SwitchState(_motor.StateRolling);
            }
        }
    }
}
