/*
 * Climbs a wall upward. Entering zeroes vertical speed and both counters. Each frame forward speed
 * is pinned at 1, and after the move vertical speed ramps toward WallClimpTargetSpeed. Once
 * frontal contact is lost, the climb continues until one more capsule radius is climbed in the
 * open, then a finishing jump starts. While still against the wall, exceeding MaxWallClimpDistance
 * or touching ground switches to running with a knockback.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class WallClimpingState : MotorState
    {
        public float DistanceClimbed;
        public float DistanceAirClimbed;

        public WallClimpingState()
        {
        }

        public override void OnEnter(MotorState prevState)
        {
            DistanceClimbed = 0;
            DistanceAirClimbed = 0;
            _motor.Velocity.y = 0;
        }


        public override void OnPreControllerMove()
        {
            _motor.ApplyLaneChangeVelocity();
            _motor.Velocity.z = 1f;
        }

        public override void OnPostControllerMove(ImpactFrameState impactState)
        {
            CharacterMotorConfig config = _motor.Config;

            // Uses the vertical speed from before this frame's acceleration below.
            DistanceClimbed += _motor.Velocity.y * Time.deltaTime;

            if (_motor.Velocity.y < config.WallClimpTargetSpeed)
            {
                _motor.Velocity.y += config.WallClimpAcceleration * Time.deltaTime;
            }

            if (!impactState.Frontal)
            {
                DistanceAirClimbed += _motor.Velocity.y * Time.deltaTime;

                // Example: a 0.5 radius means the climb finishes half a unit after the wall
                // contact ends.
                if (DistanceAirClimbed > _motor.CapsuleRadius)
                {
                    _motor.Velocity.z = config.WallClimpFinishJumpSpeed;
                    _motor.ForceRelativeJump(config.WallClimpFinishJumpHeight);
                    _motor.SwitchState(_motor.StateJumping);
                }
            }
            else if (DistanceClimbed > config.MaxWallClimpDistance || _motor.Grounded)
            {
                _motor.SwitchState(_motor.StateRunning);
                _motor.StartKnockback();
            }
        }
    }
}
