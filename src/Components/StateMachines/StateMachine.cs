/*
 * Runs a trigger-driven finite state machine. Triggers notify the machine when they flip, and the
 * machine asks its current state for a valid transition: it exits that state, enters the
 * transition's end state and resets the transition's required triggers, repeating until no
 * transition is valid. Checks requested while the current state's Update runs are deferred until
 * it returns. Checks requested while transitions are being performed are dropped, since the loop
 * queries the new state again anyway. States and triggers report themselves through
 * IStateMachineInternal and are kept in duplicate-free lists.
 */
using System;
using System.Collections.Generic;

namespace NORLAFEN.Components.StateMachines
{
    public class StateMachine : IStateMachineInternal
    {
        // Public variables
        public readonly string Name;

        public readonly State InitialState;
        public State CurrentState { get; private set; }

        // Common references
        private IStateInternal ICurrentState { get { return CurrentState; } }

        // Private variables
        private bool _isPerformingTransitions;
        /// <summary>
        /// True only while the current state's Update runs; during that time CheckForTransitions
        /// just records a queued check.
        /// </summary>
        private bool _isUpdating;
        private bool _isTransitionCheckQueued;

        private List<State>     _states = new List<State>();
        private List<Trigger>   _triggers = new List<Trigger>();

        // Constructor
        public StateMachine(string name)
        {
            Name = name;

            // Every machine starts in its own state named "InitialState", created here.
            InitialState = new State(this, "InitialState");
            CurrentState = InitialState;
        }

        public void Update()
        {
            _isUpdating = true;
            ICurrentState.Update();
            _isUpdating = false;

            // Clears the flag first, then runs one check for all trigger changes made during the
            // state's Update.
            if (_isTransitionCheckQueued)
            {
                _isTransitionCheckQueued = false;
                CheckForTransitions();
            }
        }

        public void Evaluate()
        {
            CheckForTransitions();
        }

        private void HandleOnTriggerStateChanged(Trigger trigger)
        {
            CheckForTransitions();
        }

        private void CheckForTransitions()
        {
            if (_isUpdating)
            {
                _isTransitionCheckQueued = true;
                return;
            }

            // Resetting triggers inside the loop below notifies the machine again; this guard
            // keeps those notifications from re-entering the loop.
            if (_isPerformingTransitions)
            {
                return;
            }

            var transitionCount = 0;
            var transition = ICurrentState.GetValidTransitionOrNull();
            while (transition != null)
            {
                _isPerformingTransitions = true;
                ICurrentState.Exit(transition);

                CurrentState = transition.EndState;
                ICurrentState.Entry(transition);

                // Resets every trigger the taken transition required, so those triggers must be
                // set again before any transition needing them becomes valid.
                for (var i = 0; i < transition.RequiredTriggerCount; i++)
                {
                    transition.GetRequiredTrigger(i).Reset();
                }

                _isPerformingTransitions = false;

                transition = ICurrentState.GetValidTransitionOrNull();
                transitionCount++;

                // The count is checked after each transition, so the 101st transition in one check
                // throws, even if the chain would have ended there.
                if (transitionCount > 100)
                {
                    throw new StateMachineTransitionLoopException($"StateMachine \"{Name}\" exited transition loop after performing {transitionCount} transitions in a single frame!");
                }
            }
        }

        void IStateMachineInternal.NotifyStateAdded(State state)
        {
            RegisterState(state);
        }

        void IStateMachineInternal.NotifyTriggerAdded(Trigger trigger)
        {
            RegisterTrigger(trigger);
        }

        void IStateMachineInternal.NotifyTriggerStateChanged(Trigger trigger)
        {
            CheckForTransitions();
        }

        private void RegisterState(State state)
        {
            if (_states.Contains(state))
            {
                return;
            }

            _states.Add(state);
        }

        private void RegisterTrigger(Trigger trigger)
        {
            if (_triggers.Contains(trigger))
            {
                return;
            }

            _triggers.Add(trigger);
        }
    }
}
