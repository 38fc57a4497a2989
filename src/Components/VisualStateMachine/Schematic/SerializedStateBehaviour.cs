using System;
using UnityEngine;
using NORLAFEN.Components.GenericGraphEditor;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
    /// <summary>
    /// Stored description of a state behaviour: its type and field values. Each construction gets a
    /// fresh GUID as its unique ID.
    /// </summary>
    [Serializable]
    public class SerializedStateBehaviour {
        public Type behaviourType; // Type of the object this behaviour was built from.

        [SerializeField]
        private string _uniqueID;

        public SerializedField[] fields = new SerializedField[0]; // SerializedFields of the behaviour.
        
        #region properties
        public string UniqueID {
            get { return _uniqueID; }
        }
        #endregion

        public SerializedStateBehaviour() {
            _uniqueID = Guid.NewGuid().ToString();
        }
    }
}
