using System;
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.VisualStateMachine.Instance {
    /// <summary>
    /// Holds one current state and moves along a transition whose conditions all hold. ID, states
    /// and parameters are assigned after construction. SetEnabled, GetState and GetParameter
    /// iterate arrays that stay null until SetStates and SetParameters run.
    /// </summary>
    public class StateMachine : IStateMachineInternal {
        private string _id = null; // Set at runtime.
        
        private State[] _states = null; // Set at runtime.

        private Parameter[] _parameters = null; // Set at runtime. 

        private State _initialState;

        private State _currentState;

        private bool _isPerformingTransitions = false;

        private bool _isEnabled = false;
        private bool _isUpdating = false;
        private bool _isTransitionCheckQueued = false;

        #region properties
        public string ID {
            get { return _id; }
        }

        public State CurrentState {
            get { return _currentState; }
        }

        public bool EnableHistoryLogging { get; set; } = false;

        private IStateInternal _internalCurrentState {
            get { return (IStateInternal)CurrentState; }
        }
        #endregion

        // Should not be instantiated in game, only made from StateMachineInstantiation utility.
        private StateMachine() {
            // Placeholder, so CurrentState is never null before InitializeState replaces it. Its
            // transitions are never set, so transition checks must wait until the real initial
            // state is in place.
            _initialState = new State();
            _currentState = _initialState;
        }

        public void SetID(string id) {
            _id = id;
        }

        /// <summary>
        /// Disabling stops Update and transition checks but keeps the current state. Parameters are
        /// notified before the behaviours of every state.
        /// </summary>
        public void SetEnabled(bool enabled) {
            _isEnabled = enabled;

            // Notify transitions & parameters & behaviours since this affects how they do things.
            foreach (Parameter p in _parameters) {
                ((IParameterInternal)p).SetStateMachineEnabled(enabled);
            }
            foreach (State s in _states) {
                foreach (StateBehaviour b in s.GetBehaviours()) {
                    ((IStateBehaviourInternal)b).SetStateMachineEnabled(enabled);
                }
            }
        }

        // Evaluates the current state and any valid transitions.
        public void Evaluate() {
            // Does nothing while disabled. During Update the check is queued instead of run.
            CheckForTransitions();
        }

        // Updates the current state. A transition check requested during the update is performed afterwards.
        public void Update() {
            if (!_isEnabled) return;

            // While this flag is set, parameter changes only queue a check. However many changes
            // arrive during the update, the queued check runs once afterwards.
            _isUpdating = true;
            _internalCurrentState.Update();
            _isUpdating = false;
            if (_isTransitionCheckQueued) {
                _isTransitionCheckQueued = false;
                CheckForTransitions();
            }
        }

        /// <summary> Gets a state by its ID or NULL if no state is found with that ID. </summary>
        public State GetState(string id) {
            State state = Array.Find<State>(_states, s => s.ID == id);
            if (state == null) {
                Log.VisualStateMachine.LogErrorFormat("Unable to find state \"{0}\" in machine \"{1}\".", id, ID);
            }
            return state;
        }

        /// <summary> Gets a state by its ID or NULL if no state is found with that ID.
        /// An error is logged and NULL is returned if the state is not of type T.
        /// </summary>
        public T GetState<T>(string id) where T : State {
            // On a type mismatch an error is logged and null returned. A missing state logs only
            // the error from GetState.
            State state = GetState(id);
            if (state != null && !(state is T)) {
                Log.VisualStateMachine.LogErrorFormat("State \"{0}\" in machine \"{1}\" does not have type \"{2}\".", id, ID, typeof(T).FullName);
            }
            return state as T;
        }

        /// <summary> Gets a parameter by its name or NULL if no parameter is found with that name. </summary>
        public Parameter GetParameter(string name) {
            Parameter param = Array.Find<Parameter>(_parameters, c => c.Name == name);
            if (param == null) {
                Log.VisualStateMachine.LogErrorFormat("Unable to find parameter \"{0}\" in machine \"{1}\".", name, ID);
            }
            return param;
        }

        /// <summary> Gets a parameter by its name or NULL if no parameter is found with that name. </summary>
        public T GetParameter<T>(string name) where T : Parameter {
            // On a type mismatch an error is logged and null returned, as in GetState<T>.
            Parameter condition = GetParameter(name);
            if (condition != null && !(condition is T)) {
                Log.VisualStateMachine.LogErrorFormat("Parameter \"{0}\" in machine \"{1}\" does not have type \"{2}\".", name, ID, typeof(T).FullName);
            }
            return condition as T;
        }

        /// <summary> Gets every state behaviour of type T that exists in this state machine. </summary>
        public System.Collections.Generic.IEnumerable<T> GetBehaviours<T>() where T : StateBehaviour {
            foreach (State state in _states) {
                foreach (T behaviour in state.GetBehaviours<T>()) {
                    yield return behaviour;
                }
            }
        }

        /// <summary>
        /// Keeps transitioning until no transition of the current state is valid.
        /// </summary>
        private void CheckForTransitions() {
            if (!_isEnabled) return;

            // Callback or update might still be active!
            // Delay this until callback or update is done.
            if (_isUpdating) {
                _isTransitionCheckQueued = true;
                return;
            }

            // Nested calls from Exit, Entry or condition callbacks return here. The loop's next
            // lookup still sees any parameter they changed.
            if (_isPerformingTransitions) return;

            int loopCount = 0;

            Transition transition = _internalCurrentState.GetValidTransitionOrNull();
            while (transition != null) {
                _isPerformingTransitions = true;

                // Order matters: exit the old state, switch CurrentState, then enter the new one.
                // Entry code therefore already sees the new CurrentState.
                LogHistory("Exiting \"{0}\"", _internalCurrentState);
                _internalCurrentState.Exit(transition);
                _currentState = transition.EndState;
                LogHistory("Entering \"{0}\"", _internalCurrentState);
                _internalCurrentState.Entry(transition);

                // Notify its conditions ONLY if the transition was successful.
                ((ITransitionInternal)transition).NotifyExecuted();

                _isPerformingTransitions = false;

                // Get another valid transition.
                transition = _internalCurrentState.GetValidTransitionOrNull();
                loopCount++;

                // Cycle guard: the 101st transition within one call throws. For example, two
                // states linked both ways by transitions with no conditions would bounce until
                // here.
                if (loopCount > 100) {
                    throw new StateMachineTransitionLoopException(string.Format("StateMachine \"{0}\" exited transition loop after performing {1} transitions in a single frame!", ID, loopCount));
                }
            }
        }

        /// <summary>
        /// Formats only when logging is enabled. The state prints through State.ToString, which
        /// gives its ID.
        /// </summary>
        private void LogHistory(string msg, IStateInternal state) {
            if (EnableHistoryLogging) {
                Log.VisualStateMachine.LogFormat("<VSM: {0}> {1}", ID, string.Format(msg, state));
            }
        }

        /// <summary>
        /// A parameter change triggers an immediate transition check, or a queued one while Update
        /// is running.
        /// </summary>
        void IStateMachineInternal.NotifyParameterChanged() {
            CheckForTransitions();
        }

        void IStateMachineInternal.InitializeState(State initialState) {
            _initialState = initialState;
            _currentState = _initialState;
        }

        void IStateMachineInternal.SetStates(State[] states) {
            _states = states;
        }

        void IStateMachineInternal.SetParameters(Parameter[] parameters) {
            _parameters = parameters;
        }
    }
}
