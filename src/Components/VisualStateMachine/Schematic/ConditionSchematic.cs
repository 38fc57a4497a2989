/*
 * A stored description of a condition: its type, its serialized field values and a unique ID made
 * from a new GUID at construction. GetNameForParameterReference builds a display label from the
 * type name and a referenced parameter.
 */
using System;
using UnityEngine;
using NORLAFEN.Components.GenericGraphEditor;
using NORLAFEN.Components.Json;
using NORLAFEN.Components.VisualStateMachine.Instance;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
    public class ConditionSchematic {
        [SerializeField]
        [JsonKey]
        private string _uniqueID;
        
        public Type type; // Type of object this schematic was made from.
        public SerializedField[] fields = new SerializedField[0]; // The fields from the object this schematic was made from.

        #region properties
        public string UniqueID {
            get { return _uniqueID; }
        }
        #endregion

        public ConditionSchematic() {
            _uniqueID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// This uses the first field marked as a parameter reference that has a non-null value, and
        /// treats that value as a parameter ID. For example, a TriggerCondition pointing at a
        /// parameter named Jump gives "TriggerCondition (Jump)". Without such a field it returns
        /// the plain type name, or "Unknown" when type is null.
        /// </summary>
        public string GetNameForParameterReference(Func<string, ParameterSchematic> getParamByID) {
            if (fields != null && type != null) {
                foreach (SerializedField field in fields) {
                    if (field.type != null) {
                        if (field.isParameterReference) {
                            if (field.value != null) {
                                return string.Format("{0} ({1})", type.Name, getParamByID.Invoke(field.value as string).name);
                            }
                        }
                    }
                }
            }
            return type != null ? type.Name : "Unknown";
        }
    }
}
