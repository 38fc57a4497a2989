/*
 * Ground roll with a lowered collider. Entering resets the timer, shrinks the collider and fires
 * the roll-started event; exiting restores the collider and fires the finished event. After each
 * move the state sticks to the ground, checks falling, and returns to running only once
 * RollDuration has passed and no environment lies within half a unit overhead.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class RollingState : MotorState
    {
        [SerializeField]
        private CharacterMotorEvents _events;

        public float RollElapsedTime;
        public bool RollingUnderObstacle;

        private const float kCeilingTraceDistance = 0.5f;

        public RollingState()
        {

        }

        public override void OnEnter(MotorState prevState)
        {
            RollElapsedTime = 0;
            _motor.SetLowColliderHeight();
            _events.OnRollStarted.Invoke();
        }

        public override void OnExit(MotorState nextState)
        {
            // Cleared so a later read doesn't see the last roll's overhead result.
            RollingUnderObstacle = false;
            _motor.SetNormalColliderHeight();
            _events.OnRollFinished.Invoke();
        }

        public override void OnPreControllerMove()
        {
            RollElapsedTime += Time.deltaTime;
            _motor.AccelerateToTargetSpeed();
            _motor.ApplyGravity();
            _motor.ApplyLaneChangeVelocity();
        }

        public override void OnPostControllerMove(ImpactFrameState impactState)
        {
            if (_motor.CheckFrontalImpact(impactState))
                return;

            _motor.StickToGround();

            if (_motor.CheckFalling())
                return;

            // While something is overhead, the roll continues past RollDuration instead of
            // standing the character up into it.
            RollingUnderObstacle = _motor.CapsuleCast(Vector3.up, kCeilingTraceDistance, Layers.Environment.Mask);

            if (RollElapsedTime > _motor.Config.RollDuration && !RollingUnderObstacle)
            {
                _motor.SwitchState(_motor.StateRunning);
            }
        }
    }
}
