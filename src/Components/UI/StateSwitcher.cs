/*
 * Records named snapshots of a set of GameObjects and restores them on demand. Each State has a
 * name and a GUID ID, and each StateTarget keeps one BaseState per state ID for its GameObject.
 * AddState saves every target's current look under the new ID. SwitchState applies the snapshot
 * with that ID to every target and records it as current. A target added after a state was saved
 * has no snapshot for that state and is left unchanged when switching to it, until SaveState runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    public class StateSwitcher : MonoBehaviour
    {
        [Serializable]
        public class State 
        {
            [SerializeField]
            private string _stateName;
            [SerializeField]
            private string _stateID;

            /// <summary>
            /// The ID, not the name, links a State to each target's BaseState, so renaming a state
            /// keeps its snapshots.
            /// </summary>
            public State()
            {
                _stateID = Guid.NewGuid().ToString();
            }

            public string StateName
            {
                get { return _stateName; }
                set { _stateName = value; }
            }

            public string StateID
            {
                get { return _stateID; }
            }
        }

        [Serializable]
        public class StateTarget
        {
            [SerializeField]
            private GameObject _target;

            [SerializeField]
            private List<BaseState> _states;

            public StateTarget(GameObject go)
            {
                _target = go;
                _states = new List<BaseState>();
            }

            public GameObject Target
            {
                get { return _target; }
            }

            /// <summary>
            /// Creates the BaseState the first time this ID is saved; later saves overwrite the
            /// same entry.
            /// </summary>
            public void Save(string stateID)
            {
                var state = _states.Find(s => s.StateID == stateID);
                if (state == null)
                {
                    state = new BaseState(stateID, _target);
                    _states.Add(state);
                }
                state.Save();
            }

            /// <summary>
            /// An ID with no snapshot leaves the target untouched.
            /// </summary>
            public void Apply(string stateID)
            {
                var state = _states.Find(s => s.StateID == stateID);
                if (state == null)
                {
                    return;
                }
                state.Apply();
            }

            public void RemoveState(string stateID)
            {
                _states.RemoveAll(s => s.StateID == stateID);
            }
        }

        [SerializeField]
        private string _currentStateID;

        [SerializeField]
        private List<State> _states = new List<State>();

        [SerializeField]
        private List<StateTarget> _targets = new List<StateTarget>();

        public ReadOnlyCollection<State> States
        {
            get
            {
                return _states.AsReadOnly();
            }
        }

        public ReadOnlyCollection<StateTarget> Targets
        {
            get
            {
                return _targets.AsReadOnly();
            }
        }

        public string CurrentStateID
        {
            get
            {
                return _currentStateID;
            }
        }

        /// <summary>
        /// With duplicate names the first match wins; no match yields null, which SwitchState
        /// ignores.
        /// </summary>
        public void SwitchState(string stateName)
        {
            SwitchState(_states.Find(s => s.StateName == stateName));
        }

        public void SwitchStateUsingID(string stateID)
        {
            SwitchState(_states.Find(s => s.StateID == stateID));
        }

        /// <summary>
        /// Every target is applied before _currentStateID changes, so a null state changes neither
        /// the targets nor the current ID.
        /// </summary>
        public void SwitchState(State state)
        {
            if (state == null)
            {
                return;
            }

            for (int i = 0; i < _targets.Count; ++i)
            {
                _targets[i].Apply(state.StateID);
            }
            _currentStateID = state.StateID;
        }

        public void SaveState(State state)
        {
            for (int i = 0; i < _targets.Count; ++i)
            {
                _targets[i].Save(state.StateID);
            }
        }

        public void AddState(string stateName)
        {
            // If first state, set it as active
            bool firstState = _states.Count == 0;

            State state = new State();
            state.StateName = stateName;

            _states.Add(state);
            SaveState(state);

            if (firstState)
                SwitchState(state);
        }

        /// <summary>
        /// If the deleted state was current and others remain, the switch goes by the first
        /// remaining state's name. If none remain, _currentStateID keeps the deleted ID.
        /// </summary>
        public void DeleteState(State state)
        {
            _states.Remove(state);

            for (int i = 0; i < _targets.Count; ++i)
            {
                _targets[i].RemoveState(state.StateID);
            }

            // if we are deleting our current state, switch to another
            if (CurrentStateID == state.StateID && _states.Count > 0)
                SwitchState(_states[0].StateName);
        }

        public void AddTarget(GameObject target)
        {
            _targets.Add(new StateTarget(target));
        }

        public void DeleteTarget(StateTarget target)
        {
            _targets.Remove(target);
        }

        /// <summary>
        /// Unity's equality reports destroyed objects as null. Iterating backwards keeps RemoveAt
        /// from skipping the next element.
        /// </summary>
        public void ValidateTargets()
        {
            for (int i = _targets.Count - 1; i >= 0; --i)
            {
                // if object has been deleted
                if(_targets[i].Target == null)
                    _targets.RemoveAt(i);
            }
        }
    }
}
