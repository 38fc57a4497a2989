/*
 * An edge between two states, guarded by a set of conditions. A State scans its transitions in
 * array order and takes the first one whose AreConditionsMet returns true. StateMachine then exits
 * the start state, enters the end state and calls NotifyExecuted so each condition can react, for
 * example a trigger clearing itself.
 */
namespace NORLAFEN.Components.VisualStateMachine.Instance {
    public sealed class Transition : ITransitionInternal {
        private Condition[] _conditions = null; // Set at runtime.
        private int _priority = 0; // Set at runtime.
        private State _startState; // Set at runtime.
        private State _endState; // Set at runtime.

        #region properties
        public State StartState {
            get { return _startState; }
        }

        public State EndState {
            get { return _endState; }
        }

        public int Priority {
            get { return _priority; }
        }

        /// <summary>
        /// This stops at the first unmet condition. An empty condition array counts as met, so such
        /// a transition fires as soon as its start state is checked.
        /// </summary>
        public bool AreConditionsMet() {
            foreach (Condition condition in _conditions) {
                if (!condition.IsMet()) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// StateMachine calls this only after the end state's Entry has run, so conditions are
        /// reset after the new state's entry logic. If that entry logic sets the same trigger
        /// again, the trigger is cleared here.
        /// </summary>
        void ITransitionInternal.NotifyExecuted() {
            foreach (Condition condition in _conditions) {
                condition.OnTransitionOccured();
            }
        }

        void ITransitionInternal.SetPriority(int priority) {
            _priority = priority;
        }

        void ITransitionInternal.SetStartState(State state) {
            _startState = state;
        }

        void ITransitionInternal.SetEndState(State state) {
            _endState = state;
        }

        void ITransitionInternal.SetConditions(Condition[] conditions) {
            _conditions = conditions;
        }

        /// <summary>
        /// This returns the first condition whose ID matches, or null when none does.
        /// </summary>
        Condition ITransitionInternal.GetCondition(string id) {
            foreach (Condition condition in _conditions) {
                if (condition.ID == id) {
                    return condition;
                }
            }
            return null;
        }
        #endregion

        public override string ToString() {
            // For example, states with IDs Idle and Run give "Idle -> Run", and an unset end state
            // gives "Idle -> null".
            return string.Format("{0} -> {1}", _startState == null ? "null" : _startState.ID, _endState == null ? "null" : _endState.ID);
        }
    }
}
