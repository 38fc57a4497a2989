using NORLAFEN.Common;
using NORLAFEN.Components.VisualStateMachine.Instance;
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.VisualStates {
    /// <summary> Raises its event channel when its state is entered. </summary>
    public class EventChannelRaiserBehaviour : StateBehaviour {
        [SerializeField]
        private EventChannel _eventChannel = null; // Injected.

        public override void StateEntry() {
            _eventChannel.Raise();
        }
    }
}
