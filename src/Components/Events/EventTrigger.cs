/*
 * Component that subscribes to an EventType on a target object and relays each firing to a
 * parameterless UnityEvent set up in the inspector. Setup runs once, from OnEnable or Start,
 * whichever Unity calls first. It defaults the target to its own GameObject. Event types flagged
 * to execute immediately also fire the callback on every enable.
 */
using NORLAFEN.Components.Utilities.Scriptables;
using UnityEngine;

namespace NORLAFEN.Components.Events {
    using UnityEvent=UnityEngine.Events.UnityEvent;

    public class EventTrigger : MonoBehaviour {
        private const string Tooltip = "When the EventType is fired from the Target the OnCallback is invoked.";
        [Tooltip(Tooltip)]
        [SerializeField]
        private GameObject _target;
        [Tooltip(Tooltip)]
        [ScriptablesPopup(typeof(EventType))]
        [SerializeField]
        private EventType _eventType;
        [Tooltip(Tooltip)]
        [SerializeField]
        private UnityEvent _onCallback = new UnityEvent();
        private bool _isInitialized = false;

        protected void Start() {
            CheckIsInitialized();
        }

        protected void OnEnable() {
            // Unity calls OnEnable before Start, so the subscription is usually made here.
            CheckIsInitialized();
            bool willExecuteImmediately = _eventType.WillExecuteImmediately;
            if (willExecuteImmediately) {
                Execute();
            }
        }

        protected bool CheckIsInitialized() {
            if (!_isInitialized) {
                Initialize();
            }
            return _isInitialized;
        }

        public void Initialize() {
            if (!_isInitialized) {
                _isInitialized = true;
                // Unity's null check also treats a destroyed target as missing and falls back to
                // this GameObject.
                bool isSelfTarget = _target == null;
                if (isSelfTarget) {
                    _target = gameObject;
                }
                bool isValid = _eventType != EventTypes.None;
                if (isValid) {
                    // Removing first keeps the same callback from being registered twice on the
                    // target's event.
                    _eventType.RemoveListener(_target, OnEventTypeCallback);
                    _eventType.AddListener(_target, OnEventTypeCallback);
                }
            }
        }

        /// <summary>
        /// The argument from the invoker event is discarded, since the relayed UnityEvent takes no
        /// parameters.
        /// </summary>
        private void OnEventTypeCallback(object arg0) {
            Execute();
        }

        public void Execute() {
            _onCallback.Invoke();
        }
    }
}
