using System.Collections.Generic;
using UnityEngine;
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.VisualStateMachine.Instance {
    /// <summary>
    /// Runtime state node. ID, transitions and behaviours are assigned through IStateInternal after
    /// construction. Transitions stay null until SetTransitions runs, so both transition lookups
    /// require it first.
    /// </summary>
    public class State : IStateInternal {
        private Transition[] _transitions = null;

        private string _id = string.Empty; // This is set at runtime my StateMachineInstantiation. 

        private StateBehaviour[] _behaviours = new StateBehaviour[0]; // This is set at runtime by StateMachineInstantiation.

        #region properties
        public string ID {
            get { return _id; }
        }
        #endregion

        #region overrides
        /// <summary> Called when this state is entered, do all regular setup stuff. </summary> 
        protected virtual void OnEntry() { }

        /// <summary> Called before switching states, do any cleanup or save important data. </summary> 
        protected virtual void OnExit() { }

        /// <summary> Called every StateMachine.Update call while this is the current state. </summary>
        protected virtual void OnUpdate() { }
        #endregion

        #region public methods
        /// <summary> Gets every state behaviour of type T that exists in this state. </summary>
        public IEnumerable<T> GetBehaviours<T>() where T : StateBehaviour {
            // Behaviours of other types are skipped. Nothing is evaluated until the result is
            // enumerated.
            foreach (StateBehaviour behaviour in _behaviours) {
                if (behaviour is T) {
                    yield return behaviour as T;
                }
            }
        }

        /// <summary> Gets every state behaviour in this state. </summary>
        public IEnumerable<StateBehaviour> GetBehaviours() {
            return _behaviours;
        }
        #endregion

        #region internal methods
        /// <summary>
        /// The state's own OnEntry runs before its behaviours' StateEntry. Exit and Update keep the
        /// same order. The transition argument is not used here.
        /// </summary>
        void IStateInternal.Entry(Transition transition) {
            OnEntry();

            foreach (StateBehaviour behaviour in _behaviours) {
                behaviour.StateEntry();
            }
        }

        void IStateInternal.Exit(Transition transition) {
            OnExit();
            foreach (StateBehaviour behaviour in _behaviours) {
                behaviour.StateExit();
            }
        }

        void IStateInternal.Update() {
            OnUpdate();

            foreach (StateBehaviour behaviour in _behaviours) {
                behaviour.StateUpdate();
            }
        }

        /// <summary>
        /// Returns the first transition in array order whose conditions all hold. When several are
        /// valid at once, array order decides, and the Priority value is not consulted here.
        /// </summary>
        Transition IStateInternal.GetValidTransitionOrNull() {
            for (int i = 0; i < _transitions.Length; i++) {

                // A transition must have all conditions met,
                // otherwise skip this transition.
                if (_transitions[i].AreConditionsMet()) {
                    return _transitions[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first transition ending at the given state, or null. If several transitions
        /// lead to that state, the earliest one wins.
        /// </summary>
        Transition IStateInternal.GetTransitionTo(string targetStateID) {
            for (int i = 0; i < _transitions.Length; i++) {
                if (_transitions[i].EndState.ID == targetStateID) {
                    return _transitions[i];
                }
            }
            return null;
        }

        void IStateInternal.SetID(string id) {
            _id = id;
        }

        void IStateInternal.SetTransitions(Transition[] transitions) {
            _transitions = transitions;
        }

        void IStateInternal.SetBehaviours(StateBehaviour[] behaviours) {
            _behaviours = behaviours;
        }
        #endregion

        public override string ToString() {
            return _id;
        }
    }
}
