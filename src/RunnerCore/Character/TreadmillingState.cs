/*
 * Pulls the character toward TargetPosition while its vertical motion stays gravity-driven, then
 * hands control back on a swipe. Entering resets the timer, routes swipes to ProcessInputOverride
 * and aborts any lane change. Each frame sets velocity so the controller covers timer/_minDuration
 * of the remaining gap. Exiting clears the override, sets forward speed to ExitSpeed and
 * re-enables acceleration. TargetPosition and ExitSpeed must be set before entering.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class TreadmillingState : MotorState
    {
        private const float kCeilingTraceDistance = 0.5f;

        [SerializeField]
        private float _minDuration = 0.4f;

        private float _timer = 0;

        public TreadmillingState()
        {

        }

        public Vector3 TargetPosition { get; set; }
        public float ExitSpeed { get; set; }

        public override void OnEnter(MotorState prevState)
        {
            _timer = 0;
            _motor.InputHandlerOverride = ProcessInputOverride;
            _motor.AbortLaneChange();
        }

        public override void OnExit(MotorState nextState)
        {
            _motor.InputHandlerOverride = null;
            _motor.Velocity.z = ExitSpeed;
            _motor.CanAccelerateForward = true;
        }

        public override void OnPreControllerMove()
        {
            if (Time.deltaTime <= 0)
                return;

            _timer += Time.deltaTime;


            // The lerp starts from the current position, so each frame covers a growing share of
            // what remains. With a 0.4 s duration and 0.2 s elapsed, half the remaining gap is
            // covered; from 0.4 s on, t clamps to 1 and the full gap closes in one frame.
            Vector3 nextPosition = Vector3.Lerp(_motor.WorldPlacerPosition, TargetPosition, _timer / _minDuration);
            float previousVelocityY = _motor.Velocity.y;
            Vector3 nextDelta = nextPosition - _motor.WorldPlacerPosition;

            _motor.Velocity = nextDelta / Time.deltaTime;
            // Restores the vertical speed so the target's height doesn't drive y; gravity then
            // acts on it.
            _motor.Velocity.y = previousVelocityY;

            _motor.ApplyGravity();
        }

        public override void OnPostControllerMove(ImpactFrameState impactState)
        {
        }

        private bool ProcessInputOverride(CharacterMotor motor, SwipeDir dir)
        {
            // For the first 30% of _minDuration (0.12 s by default) this returns true without
            // acting; until _minDuration it returns false; after that, swipes act and return true.
            if (_timer < _minDuration * 0.3f)
                return true;

            if (_timer < _minDuration)
                return false;


            switch (dir)
            {
                case SwipeDir.Down:
                    motor.SwitchState(motor.StateDiving);
                    break;
                case SwipeDir.Left:
                    motor.ChangeLane(-1, motor.Config.LaneChangeDuration);
                    motor.SwitchState(_motor.StateRunning);
                    break;
                case SwipeDir.Right:
                    motor.ChangeLane(1, motor.Config.LaneChangeDuration);
                    motor.SwitchState(_motor.StateRunning);
                    break;
                case SwipeDir.Up:
                    // Up forces a jump without switching state here.
                    motor.ForceRelativeJump(motor.Config.DefaultJumpHeight);
                    break;
            }

            return true;
        }
    }
}
