/*
 * Carries the character from its entry point to TargetPosition over _teleportDuration by
 * teleporting along a straight line each frame. Velocity is zeroed and swipes are routed to an
 * override during the move. TargetPosition must be set before switching in. Entering saves the
 * velocity, aborts any lane change and fires the start event. Exiting restores that velocity,
 * re-enables forward acceleration and fires the finished event.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class TeleportingState : MotorState
    {
        [SerializeField]
        private CharacterMotorEvents _events;

        //Time between last state and the teleport action
        [SerializeField]
        private float _teleportDuration = 0.4f;

        private Vector3 _velocity;
        private Vector3 _entryPosition;
        private float _timer;

        public TeleportingState()
        {

        }

        public Vector3 TargetPosition { get; set; }

        public override void OnEnter(MotorState prevState)
        {
            _timer = 0;
            // Saved so the run resumes at the same speed once OnExit restores it.
            _velocity = _motor.Velocity;
            _motor.Velocity = Vector3.zero;
            _entryPosition = _motor.WorldPlacerPosition;

            // Swipes go to ProcessInputOverride until OnExit clears it.
            _motor.InputHandlerOverride = ProcessInputOverride;
            _motor.AbortLaneChange();

            _events.OnTeleportingStarted.Invoke();
        }

        public override void OnExit(MotorState nextState)
        {
            _motor.InputHandlerOverride = null;
            _motor.Velocity = _velocity;
            _motor.CanAccelerateForward = true;
            _events.OnTeleportingFinished.Invoke();
        }

        public override void OnPreControllerMove()
        {
            if (Time.deltaTime <= 0)
                return;

            _timer += Time.deltaTime;

            bool timerIsFinished = _timer >= _teleportDuration;

            if (timerIsFinished)
            {
                // The final step lands exactly on the target, since the lerp below never reaches t
                // = 1.
                _motor.Teleport(TargetPosition);
                _motor.SwitchState(_motor.StateRunning);
            }
            else
            {
                // Fraction of the way covered, e.g. a 0.4 s duration and 0.1 s elapsed place the
                // character a quarter of the way there.
                Vector3 nextPosition = Vector3.Lerp(_entryPosition, TargetPosition, _timer / _teleportDuration);

                _motor.Teleport(nextPosition);
            }
        }

        public override void OnPostControllerMove(ImpactFrameState impactState)
        {
        }

        private bool ProcessInputOverride(CharacterMotor motor, SwipeDir dir)
        {
            return false;
        }
    }
}
