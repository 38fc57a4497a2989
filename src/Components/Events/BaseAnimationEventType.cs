/*
 * ScriptableObject event type that attaches callbacks to one animation event, picked by a
 * serialized subtype. Add and RemoveListener find or add an animation invoker on the target, then
 * fetch its UnityEvent by the subtype's name through the base reflection lookup. Which concrete
 * invoker is used depends on whether the target has an Animation or an Animator component.
 */
using NORLAFEN.Components.AnimationEvents;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.Events {
    [CreateAssetMenu(fileName = "New " + Name, menuName = "NORLAFEN Tools/" + CreateAssetMenuPath + Name, order = 5560)]
    [Serializable]
    public class BaseAnimationEventType : EventType {
        /// <summary>
        /// Hides the base Name and feeds the asset menu's default file name and path.
        /// </summary>
        new const string Name = "BaseAnimationEventType";

        /// <summary>
        /// Each member's ToString, prefixed with "_", must equal a public event field on the
        /// invoker. OnAnimationStop, for example, maps to _OnAnimationStop.
        /// </summary>
        public enum EventSubtype {
            OnAnimationPlay,
            OnAnimationKeyframe,
            OnAnimationEvent,
            OnAnimationLoop,
            OnAnimationStop,
        }

        [SerializeField]
        private EventSubtype _eventSubtype = EventSubtype.OnAnimationPlay;

        public override void AddListener(GameObject target, UnityAction<object> call) {
            bool isOnAnimationEvent = _eventSubtype == EventSubtype.OnAnimationEvent;
            // The OnAnimationEvent subtype also makes sure an AnimationEventsHandler is on the
            // target before the invoker is looked up.
            if (isOnAnimationEvent) {
                GameObjectUtil.GetOrAddComponent<AnimationEventsHandler>(target, WillForceHideInInspector);
            }
            BaseAnimationEventInvoker animationEventInvoker = GetUnityEventInvoker<BaseAnimationEventInvoker>(target);
            BaseInvokerEvent invokerEvent = GetUnityEvent(animationEventInvoker, _eventSubtype.ToString());
            invokerEvent.AddListener(call);
        }

        public override void RemoveListener(GameObject target, UnityAction<object> call) {
            BaseAnimationEventInvoker animationEventInvoker = GetUnityEventInvoker<BaseAnimationEventInvoker>(target);
            BaseInvokerEvent invokerEvent = GetUnityEvent(animationEventInvoker, _eventSubtype.ToString());
            // GetUnityEvent returns null when the invoker or field is missing, and removal is
            // skipped in that case.
            if (!ReferenceEquals(invokerEvent, null)) {
                invokerEvent.RemoveListener(call);
            }
        }

        protected override T GetUnityEventInvoker<T>(GameObject target) {
            Type eventInvokerType;
            // Component detection runs only when exactly the base type is asked for. Animation is
            // checked first, so a target with both components gets AnimationEventInvoker, and a
            // target with neither throws ArgumentException.
            bool isRequestForBase = typeof(T) == typeof(BaseAnimationEventInvoker);
            if (isRequestForBase) {
                bool hasAnimation = target.GetComponent<Animation>() != null;
                bool hasAnimator = target.GetComponent<Animator>() != null;
                if (hasAnimation) {
                    eventInvokerType = typeof(AnimationEventInvoker);
                } else if (hasAnimator) {
                    eventInvokerType = typeof(AnimatorEventInvoker);
                } else {
                    throw new ArgumentException($"{target.name}.GetComponent<{typeof(T).Name}>() cannot be null.");
                }
            } else {
                eventInvokerType = typeof(T);
            }
            // The `as` cast yields null if the component found is not a T.
            return GameObjectUtil.GetOrAddComponent(eventInvokerType, target, WillForceHideInInspector) as T;
        }
    }
}
