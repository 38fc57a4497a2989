using NORLAFEN.Common;
using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.VisualStates {
    /// <summary> The value of a bool variable; the state machine checks its transitions when the value changes. </summary>
    public class BoolVariableParameter : Parameter {
        [SerializeField]
        private BoolVariable _variable = null; // Injected.

        public bool Value {
            get { return _variable.Value; }
        }

        protected override void OnStateMachineEnabled() {
            _variable.OnChanged.AddListener(Variable_OnChanged);
        }

        protected override void OnStateMachineDisabled() {
            _variable.OnChanged.RemoveListener(Variable_OnChanged);
        }

        private void Variable_OnChanged(bool value) {
            NotifyParameterChanged();
        }
    }
}
