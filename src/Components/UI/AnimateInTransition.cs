/*
 * Plays an Animator-driven show animation on each target that has both an Animator and an
 * AnimationTargetEvents component, and raises OnDone once all of them have reported the end of
 * their animate-in. Initialize pairs each such target's Animator with its events, enables the
 * Animator and subscribes one callback per pair. DoTransition then fires the trigger on every
 * pair. Each callback retires its own pair, and the last one retired raises OnDone. Targets
 * missing either component are logged and skipped, so they never delay completion, and Initialize
 * must run before StartTransition because DoTransition only walks the pairs gathered there.
 */
using System.Collections.Generic;

using UnityEngine;

using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.UI
{
    public class AnimateInTransition : Transition
    {
        private const string InstantInTriggerName = "InstantInTrigger";

        private string _parsedInTrigger;
        private readonly List<AnimatorAndEventPair> _animators = new List<AnimatorAndEventPair>();

        public AnimateInTransition(string trigger)
        {
            _parsedInTrigger = trigger;
        }

        public override void Initialize(AnimationTargets animationTargets)
        {
            base.Initialize(animationTargets);

            for (int i = 0; i < animationTargets.AllTargets.Count; i++)
            {
                Transform target = animationTargets.AllTargets[i];
                Animator targetAnimator = target.GetComponent<Animator>();
                AnimationTargetEvents targetEvents = target.GetComponent<AnimationTargetEvents>();

                if (targetAnimator != null)
                {
                    if (targetEvents != null)
                    {
                        targetAnimator.enabled = true;

                        // The pair is built with the fixed instant trigger name and then given the
                        // configured trigger through TryUpdateTriggerHash.
                        AnimatorAndEventPair pair = new AnimatorAndEventPair(targetAnimator, targetEvents, InstantInTriggerName);
                        pair.TryUpdateTriggerHash(_parsedInTrigger);

                        _animators.Add(pair);

                        // The lambda is stored on the pair so the same delegate instance can be
                        // removed later. pair is declared inside the loop body, so each closure
                        // captures its own pair.
                        pair.OnDoneDelegate = () => { NotifyOnDoneOnce(pair); };
                        targetEvents.OnAnimateInDone += pair.OnDoneDelegate;
                    }
                    else
                    {
                        Log.UI.LogWarningFormat(
                            target.gameObject,
                            "Unable to find PanelAnimationEvents, panels using animations for transitioning should have a PanelAnimationEvents component!  No animation will be played.");
                    }
                }
                else
                {
                    Log.UI.LogWarningFormat(
                        target.gameObject,
                        "Unable to find Animatior component, panels using animations for transitioning should have an Animator component! No animation will be played.");
                }
            }
        }

        protected override void DoTransition(AnimationTargets animationTargets)
        {
            foreach (AnimatorAndEventPair pair in _animators)
            {
                pair.SetTriggerInAnimator();
            }
        }

        private void NotifyOnDoneOnce(AnimatorAndEventPair pair)
        {
            // Removing the pair, disabling its Animator and unsubscribing retire it for good. With
            // three pairs, OnDone is raised only on the third callback, when the list reaches
            // zero.
            _animators.Remove(pair);

            pair.Animator.enabled = false;
            pair.Events.OnAnimateInDone -= pair.OnDoneDelegate;

            if (_animators.Count == 0)
            {
                NotifyOnDone();
            }
        }
    }
}
