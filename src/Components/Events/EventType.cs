/*
 * ScriptableObject base for event types. Its AddListener and RemoveListener do nothing, and
 * subclasses override them. Helpers find or add an invoker component on a target and fetch one of
 * its events by reflection: an event name maps to a public field named "_" plus that name. A
 * missing field is logged as an error and gives null.
 */
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.Events {
    public class EventType : ScriptableObject {
        /// <summary>
        /// Static, so one value is shared by every event type. It is passed to GetOrAddComponent
        /// for any invoker it adds.
        /// </summary>
        public static bool WillForceHideInInspector = true;

        protected const string CreateAssetMenuPath = "Events/Create New ";

        [Tooltip("Also executes once upon OnEnable. FYI, a true value is extremely rare. (Ex. OnEnable)")]
        [SerializeField]
        private bool _willExecuteImmediately = false;

        [Tooltip("Target.isActiveInHierarchy=true required. FYI, a false value is extremely rare. (Ex. OnDisable, OnDestroy)")]
        [SerializeField]
        private bool _onlyExecuteIfTargetActiveInHierarchy = true;

        /// <summary>
        /// Read by EventTrigger on each OnEnable.
        /// </summary>
        public bool WillExecuteImmediately => _willExecuteImmediately;
        public bool OnlyExecuteIfTargetActiveInHierarchy => _onlyExecuteIfTargetActiveInHierarchy;

        public virtual void AddListener(GameObject target, UnityAction<object> call) {
        }

        public virtual void RemoveListener(GameObject target, UnityAction<object> call) {
        }

        protected BaseInvokerEvent GetUnityEvent(EventInvoker invoker, string eventName) {
            if (invoker == null) {
                return null;
            } else {
                // OnPointerUp, for example, becomes _OnPointerUp.
                string fieldName = GetFieldNameFromEvent(eventName);
                Log.Events.LogFormat(3, "Looking for fieldName {0} on {1}.", fieldName, invoker);
                // Type.GetField with only a name finds public fields alone, so invoker event
                // fields must stay public.
                var field = invoker.GetType().GetField(fieldName);
                bool fieldExists = !ReferenceEquals(field, null);
                if (!fieldExists) {
                    Log.Events.LogErrorFormat("Failed looking for fieldName {0} on {1}. Fix immediately.", fieldName, invoker);
                    return null;
                } else {
                    // Gives null if the field holds something other than a BaseInvokerEvent.
                    BaseInvokerEvent unityEvent = field.GetValue(invoker) as BaseInvokerEvent;
                    return unityEvent;
                }
            }
        }

        private string GetFieldNameFromEvent(string eventName) {
            return "_" + eventName;
        }

        /// <summary>
        /// The default adds a T when the target lacks one. Subclasses may choose the concrete type
        /// instead.
        /// </summary>
        protected virtual T GetUnityEventInvoker<T>(GameObject target) where T : Component {
            return GameObjectUtil.GetOrAddComponent<T>(target, WillForceHideInInspector);
        }
    }
}
