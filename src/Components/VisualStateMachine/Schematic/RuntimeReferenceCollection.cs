/*
 * A serialized list of Unity object references keyed by string ID, used to resolve ID placeholders
 * back to objects. Lookups scan the array linearly: HasID reports whether an ID is present, and
 * Get returns the value or throws StateMachineInstantiationException.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
    /// <summary> A list of objects to be injected at runtime. Can be retrieved by ID. </summary>
    [Serializable]
    public class RuntimeReferenceCollection {
        [SerializeField]
        private RuntimeReference[] _references = new RuntimeReference[0];

        #region properties
        /// <summary>
        /// This builds a new instance on each access, so callers never share one.
        /// </summary>
        public static RuntimeReferenceCollection Empty {
            get { return new RuntimeReferenceCollection(); }
        }
        #endregion

        public bool HasID(string id) {
            return Array.Find<RuntimeReference>(_references, r => { return r.id == id; }) != null;
        }

        /// <summary>
        /// With duplicate IDs, the earliest entry wins.
        /// </summary>
        public object Get(string id) {
            for (int i = 0; i < _references.Length; i++) {
                if (_references[i].id == id) {
                    return _references[i].value;
                }
            }
            throw new StateMachineInstantiationException(string.Format("Could not retrieve reference with ID \"{0}\"", id));
        }

        private string GetNextID() {
            string newID = null;
            do {
                newID = Guid.NewGuid().ToString();
            } while (HasID(newID));
            return newID;
        }
    }

    [Serializable]
    public class RuntimeReference {
        public string id;
        public UnityEngine.Object value;
    }
}
