using System;
using UnityEngine;
using NORLAFEN.Components.GenericGraphEditor;
using NORLAFEN.Components.Json;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
    /// <summary>
    /// Stored description of a parameter. Each construction gets a fresh GUID, so copies made
    /// through the constructor never share IDs.
    /// </summary>
    public class ParameterSchematic {
        [SerializeField]
        [JsonKey]
        private string _uniqueID;
        public string name;
        public Type type; // Type of object this schematic was made from.
        public SerializedField[] fields = new SerializedField[0]; // The fields from the object this schematic was made from.

        #region properties
        public string UniqueID {
            get { return _uniqueID; }
        }
        #endregion

        public ParameterSchematic() {
            _uniqueID = Guid.NewGuid().ToString();
        }
    }
}
