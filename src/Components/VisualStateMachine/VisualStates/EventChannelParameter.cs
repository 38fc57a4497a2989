using NORLAFEN.Common;
using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.VisualStates {
    /// <summary> A trigger that is set when its event channel is raised, while the state machine is enabled. </summary>
    public class EventChannelParameter : TriggerParameter {
        [SerializeField]
        private EventChannel _eventChannel = null; // Injected.

        protected override void OnStateMachineEnabled() {
            _eventChannel.AddListener(Set);
        }

        protected override void OnStateMachineDisabled() {
            _eventChannel.RemoveListener(Set);
        }
    }
}
