/*
 * A condition that is met while its linked TriggerParameter is set, and that clears the trigger
 * once a transition using it executes, so each Set is consumed.
 */
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Instance {
    public class TriggerCondition : Condition {
        #region serialized fields
        [SerializeField]
        [ParameterReference]
        private TriggerParameter _inputParameter = null; // Set at runtime.
        #endregion

        public override bool IsMet() {
            return _inputParameter.Value;
        }

        public override void OnTransitionOccured() {
            _inputParameter.Reset();
        }
    }
}
