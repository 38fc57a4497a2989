using NORLAFEN.Components.Events;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.AnimationEvents
{
    /// <summary>Receives the animation events of the clips played on its object and passes them on.</summary>
    public class AnimationEventsHandler : MonoBehaviour
    {
        public UnityEvent<AnimationClipEventType> OnAnimationClipEvent = new UnityEvent<AnimationClipEventType>();

        /// <summary>The function an animation event of a clip names, with the event type as its object parameter.</summary>
        public void HandleAnimationClipEvent(AnimationClipEventType eventType)
        {
            OnAnimationClipEvent.Invoke(eventType);
            BaseAnimationEventInvoker invoker = GetComponent<BaseAnimationEventInvoker>();
            if (invoker != null)
            {
                invoker._OnAnimationEvent.Invoke(eventType);
            }
        }
    }
}
