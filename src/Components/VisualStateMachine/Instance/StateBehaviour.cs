/*
 * Base class for logic attached to a state. The owning State calls StateEntry, StateUpdate and
 * StateExit in array order, each after its own OnEntry, OnUpdate or OnExit hook.
 * StateMachine.SetEnabled passes enable changes to every behaviour of every state through
 * SetStateMachineEnabled.
 */
using System;
using NORLAFEN.Components.GenericGraphEditor;

namespace NORLAFEN.Components.VisualStateMachine.Instance {
    [Serializable]
    public class StateBehaviour : IStateBehaviourInternal {
        /// <summary> Set at runtime. </summary>
        public string UniqueID { get; private set; } // Set by StateMachineInstantiation.  

        /// <summary>
        /// This stays null until SetOwner runs, so it is still null inside a subclass constructor.
        /// </summary>
        protected State Owner { get; private set; } // Set by StateMachineInstantiation.

        void IStateBehaviourInternal.SetOwner(State owner) {
            Owner = owner;
        }

        void IStateBehaviourInternal.SetUniqueID(string id) {
            UniqueID = id;
        }

        void IStateBehaviourInternal.SetStateMachineEnabled(bool enabled) {
            if (enabled) {
                OnStateMachineEnabled();
            } else {
                OnStateMachineDisabled();
            }
        }

        public virtual void StateEntry() { }

        public virtual void StateUpdate() { }

        public virtual void StateExit() { }

        public virtual void OnStateMachineEnabled() { }

        public virtual void OnStateMachineDisabled() { }
    }
}
