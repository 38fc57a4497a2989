/*
 * Base component for character motor states. Each state finds the CharacterMotor on its own
 * GameObject in Awake and overrides the enter, exit, pre-move and post-move hooks.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public abstract class MotorState : MonoBehaviour
    {
        protected CharacterMotor _motor;

        protected MotorState()
        {

        }

        public virtual void OnEnter(MotorState prevState)
        {
        }

        public virtual void OnExit(MotorState nextState)
        {
        }

        public virtual void OnPreControllerMove()
        {
        }

        public virtual void OnPostControllerMove(ImpactFrameState impactState)
        {
        }

        /// <summary>
        /// Subclasses that override Awake must call this base, or _motor stays null.
        /// </summary>
        protected virtual void Awake()
        {
            _motor = GetComponent<CharacterMotor>();
        }
    }
}
