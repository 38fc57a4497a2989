/*
 * Pairs an Animator with its AnimationTargetEvents and a completion callback, and holds the hash
 * of the trigger to fire in that Animator. The hash starts from a fallback trigger name and
 * changes only when TryUpdateTriggerHash finds a matching parameter. SetTriggerInAnimator fires
 * whichever hash is current at that moment.
 */
using System;
using NORLAFEN.Components.Logging;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    internal class AnimatorAndEventPair
    {
        public Animator Animator;
        public AnimationTargetEvents Events;
        public Action OnDoneDelegate;

        private int _triggerHash;

        public AnimatorAndEventPair(Animator animator, AnimationTargetEvents events, string fallbackTrigger)
        {
            this.Animator = animator;
            this.Events = events;
            _triggerHash = Animator.StringToHash(fallbackTrigger);
        }

        public void TryUpdateTriggerHash(string trigger)
        {
            // Matches parameter names exactly and case-sensitively; with no match the earlier hash
            // stays and a warning is logged instead.
            foreach (AnimatorControllerParameter param in Animator.parameters)
            {
                if (param.name == trigger)
                {
                    _triggerHash = Animator.StringToHash(trigger);
                    return;
                }
            }
            Log.UI.LogWarningFormat(Animator.gameObject, "AnimatorTransition was unable to match the parsed in trigger {0} to a parameter in the related animator. Will transition instant as fallback.", trigger);
        }

        public void SetTriggerInAnimator()
        {
            Animator.SetTrigger(_triggerHash);
        }
    }
}
