/*
 * Relays each animation clip event raised by the assigned events handler to the blocker audio
 * system, which decides whether and what to play. The subscription is made once in Awake, so both
 * fields must be assigned by then.
 */
using NORLAFEN.Components.AnimationEvents;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
    public class BlockerAnimationEventAudioController : MonoBehaviour
    {
        [SerializeField] private BlockerAudioSystem _blockerAudioSystem = null;
        [SerializeField] private AnimationEventsHandler _animationEventsHandler = null;

        private void Awake()
        {
            _animationEventsHandler.OnAnimationClipEvent.AddListener(OnAnimationClipEvent);
        }

        private void OnAnimationClipEvent(AnimationClipEventType _animationClipEventType)
        {
            _blockerAudioSystem.OnAnimationClipEvent(_animationClipEventType);
        }
    }
}
