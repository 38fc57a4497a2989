/*
 * Moves the character along a fixed jump arc computed from elapsed jump time, not from integrated
 * gravity. SetupJump must run before the state ticks. It derives the starting jump time from how
 * far the character already is past startZ, so a character ahead of startZ starts mid-arc and one
 * behind it waits. Each pre-move turns the next point on the arc into a velocity for the
 * controller. Each post-move ends the jump on a frontal impact, or on falling or landing once past
 * the apex.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class DeterministicJumpingState : MotorState
    {
        private float _speed;
        private float _jumpT;
        private float _startY;
        private float _startZ;
        private float _jumpHeight;
        private float _apexTime;

        private float _gravity;

        public DeterministicJumpingState()
        {

        }

        public void SetupJump(float startZ, float startY, float jumpHeight, float speed)
        {
            Vector3 position = _motor.WorldPlacerPosition;

            _gravity = _motor.Config.Gravity;
            _jumpHeight = jumpHeight;
            // Example: placer at z 12, startZ 10 and speed 4 give 0.5 s, already into the arc; z 8
            // gives -0.5 s, so the clock runs half a second before any motion is set.
            _jumpT = (position.z - startZ) / speed;
            _startY = startY;
            _speed = speed;
            _startZ = startZ;
            _apexTime = JumpUtils.JumpApexTime(jumpHeight, _gravity);
        }

        public override void OnPreControllerMove()
        {
            if (Time.deltaTime <= 0)
                return;

            _jumpT += Time.deltaTime;
            // Negative time means startZ hasn't been reached yet; the velocity is left as it was
            // for this frame's move.
            if (_jumpT < 0)
                return;

            _motor.ApplyLaneChangeVelocity();

            Vector3 previousPositoin = _motor.WorldPlacerPosition;

            Vector3 position = new Vector3(
                previousPositoin.x + _motor.Velocity.x * Time.deltaTime,
                _startY + JumpUtils.RelativeJumpY(_jumpT, _jumpHeight, _gravity),
                _startZ + _jumpT * _speed
            );

            // Blends height from where the character is toward the arc over the first 0.5 s of
            // jump time, so a start off startY doesn't snap. At 0.25 s the target y is halfway
            // between the two.
            float positionT = Mathf.Clamp01(_jumpT / 0.5f);
            Vector3 lanePosition = position;

            lanePosition.y = Mathf.Lerp(previousPositoin.y, position.y, positionT);

            Vector3 delta = lanePosition - previousPositoin;

            // Dividing the frame delta by deltaTime makes the controller's move land on the
            // computed point; the deltaTime check above keeps this division valid.
            _motor.Velocity = delta / Time.deltaTime;
        }

        public override void OnPostControllerMove(ImpactFrameState impactState)
        {
            if (_motor.CheckFrontalImpact(impactState))
            {
                _motor.SwitchState(_motor.StateFalling);
                return;
            }

            // Ground contact only counts after the apex, so touching the ground at takeoff doesn't
            // end the jump at once.
            if (_jumpT > _apexTime)
            {
                if (_motor.CheckFalling())
                    return;

                if (impactState.Bottom && _jumpT > _apexTime)
                {
                    _motor.SwitchState(_motor.StateRunning);
                    return;
                }
            }
        }
    }
}
