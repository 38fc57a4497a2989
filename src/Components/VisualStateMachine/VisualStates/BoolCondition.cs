using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.VisualStates {
    /// <summary> Met while a bool variable has the wanted value. </summary>
    public class BoolCondition : Condition {
        [SerializeField]
        [ParameterReference]
        private BoolVariableParameter _inputParameter = null; // Set at runtime.

        [SerializeField]
        private bool _value = true;

        public override bool IsMet() {
            return _inputParameter.Value == _value;
        }

        public override void OnTransitionOccured() {
        }
    }
}
