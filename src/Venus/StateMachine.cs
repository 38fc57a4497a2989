/*
 * Runs a state machine over struct IDs. Each state is either a set of enter, update and exit
 * callbacks or an enumerator factory. AddState calls register states and can be chained. Goto
 * switches state and UpdateCurrentState ticks it, so the owner must call UpdateCurrentState each
 * time the current state should advance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NORLAFEN.Venus
{
    public class StateMachine<T> where T : struct
    {
        private State _current;
        private List<State> _states = new List<State>();

        public void Goto(T state)
        {
            // Linear search; if two states share an ID, the first one added wins. Going to the
            // current state exits and re-enters it.
            foreach (State each in _states)
            {
                if (each.ID.Equals(state))
                {
                    if (_current != null && _current.OnExit != null)
                        _current.OnExit();

                    _current = each;

                    if (_current.OnEnter != null)
                        _current.OnEnter();

                    if (_current.Enumerator != null)
                    {
                        // A new enumerator is made on each entry, so re-entering restarts it; its
                        // first step runs inside Goto, before Goto returns.
                        _current.CurrentEnumerator = _current.Enumerator();
                        _current.AdvanceEnumerator();
                    }

                    return;
                }
            }

            // An unknown ID throws and leaves the current state unchanged.
            throw new ArgumentException(string.Format("State {0} does not exit", state));
        }

        public void UpdateCurrentState()
        {
            if (_current != null)
            {
                if (_current.OnUpdate != null)
                    _current.OnUpdate();

                // An enumerator state whose enumerator has finished stays current but does nothing
                // until Goto is called.
                if (_current.CurrentEnumerator != null)
                    _current.AdvanceEnumerator();
            }
        }

        public StateMachine<T> AddState(T state, Action onEnter, Action onUpdate, Action onExit)
        {
            _states.Add(
                new State
                {
                    ID = state,
                    OnEnter = onEnter,
                    OnUpdate = onUpdate,
                    OnExit = onExit
                });

            return this;
        }

        public StateMachine<T> AddState(T state, Func<IEnumerator> enumerator)
        {
            _states.Add(
                new State
                {
                    ID = state,
                    Enumerator = enumerator,
                });

            return this;
        }

        private class State
        {
            public T ID;
            public Action OnEnter;
            public Action OnUpdate;
            public Action OnExit;
            public Func<IEnumerator> Enumerator;
            public IEnumerator CurrentEnumerator;

            public void AdvanceEnumerator()
            {
                bool isEnumeratorComplete = !CurrentEnumerator.MoveNext();

                if (isEnumeratorComplete)
                    CurrentEnumerator = null;
            }
        }
       
    }
}
