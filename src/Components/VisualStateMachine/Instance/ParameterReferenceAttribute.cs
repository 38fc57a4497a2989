using System;
using NORLAFEN.Components.GenericGraphEditor;

namespace NORLAFEN.Components.VisualStateMachine.Instance {
    /// <summary> Used when defining a SerializedField, this attribute determines whether a parameter's name or an object's ID should
    /// be given as the value for the SerializedField. If this attribute is present, a string should be the value of the serialized field. </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ParameterReferenceAttribute : Attribute {
        /// <summary>
        /// Carries no data. Only its presence on a field is meaningful, as on TriggerCondition's
        /// input parameter.
        /// </summary>
        public ParameterReferenceAttribute() {
        }
    }
}
