/*
 * Base class for values that drive transitions. The owning state machine injects the name, ID and
 * parent through the internal interface, and StateMachine.SetEnabled forwards its enabled flag to
 * the OnStateMachineEnabled and OnStateMachineDisabled hooks. Subclasses call
 * NotifyParameterChanged after changing a value so the machine rechecks transitions.
 */
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Components.VisualStateMachine.Instance {
    public abstract class Parameter : IParameterInternal {
        private IStateMachineInternal _parentStateMachine = null; // Set at runtime.
        private string _name = string.Empty; // Set at runtime.
        private string _id = string.Empty; // Set at runtime.

        #region properties
        public string Name {
            get { return _name; }
        }

        public string ID {
            get { return _id; }
        }
        #endregion

        #region overrides
        protected virtual void OnStateMachineEnabled() { }

        protected virtual void OnStateMachineDisabled() { }
        #endregion

        /// <summary>
        /// This throws NullReferenceException if it runs before SetParentStateMachine. The machine
        /// skips the check while disabled and defers it while a state update is running.
        /// </summary>
        protected void NotifyParameterChanged() {
            _parentStateMachine.NotifyParameterChanged();
        }

        void IParameterInternal.SetID(string id) {
            _id = id;
        }

        void IParameterInternal.SetName(string name) {
            _name = name;
        }

        void IParameterInternal.SetParentStateMachine(IStateMachineInternal machine) {
            _parentStateMachine = machine;
        }

        void IParameterInternal.SetStateMachineEnabled(bool enabled) {
            if (enabled) {
                OnStateMachineEnabled();
            } else {
                OnStateMachineDisabled();
            }
        }
    }
}
