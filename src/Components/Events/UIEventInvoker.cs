/*
 * Bridges Unity EventSystems pointer-up and pointer-down callbacks to public UIInvokerEvents that
 * carry the BaseEventData. Initialize gets or adds a UnityEngine.EventSystems.EventTrigger on the
 * same GameObject and appends one entry for each pointer event type. The guard makes this happen
 * once per component.
 */
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace NORLAFEN.Components.Events {
    public class UIEventInvoker : EventInvoker {
        public UIInvokerEvent _OnPointerUp = new UIInvokerEvent();
        public UIInvokerEvent _OnPointerDown = new UIInvokerEvent();

        /// <summary>
        /// Fully qualified because this namespace has its own EventTrigger class.
        /// </summary>
        private UnityEngine.EventSystems.EventTrigger _eventTrigger = null;

        protected override void Initialize() {
            if (!IsInitialized) {
                IsInitialized = true;
                // True is passed as the hide flag for the EventTrigger that GetOrAddComponent
                // finds or adds.
                _eventTrigger = GameObjectUtil.GetOrAddComponent<UnityEngine.EventSystems.EventTrigger>(gameObject, true);
                if (_eventTrigger == null) {
                    throw new MissingReferenceException(typeof(UnityEngine.EventSystems.EventTrigger).Name);
                }
                AddListenerForTriggerType(_eventTrigger, EventTriggerType.PointerUp, OnPointerUp);
                AddListenerForTriggerType(_eventTrigger, EventTriggerType.PointerDown, OnPointerDown);
            }
        }

        private void AddListenerForTriggerType(UnityEngine.EventSystems.EventTrigger eventTrigger, EventTriggerType eventTriggerType, UnityAction<BaseEventData> call) {
            UnityEngine.EventSystems.EventTrigger.Entry eventEntry = new UnityEngine.EventSystems.EventTrigger.Entry();
            eventEntry.eventID = eventTriggerType;
            eventEntry.callback.RemoveListener(call);
            eventEntry.callback.AddListener(call);
            // Appends to the trigger's list rather than replacing entries, so entries already on
            // the trigger stay.
            eventTrigger.triggers.Add(eventEntry);
        }

        private void OnPointerUp(BaseEventData e) {
            _OnPointerUp.Invoke(e);
        }
        private void OnPointerDown(BaseEventData e) {
            _OnPointerDown.Invoke(e);
        }
    }
}
