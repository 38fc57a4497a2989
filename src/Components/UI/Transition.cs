/*
 * The base for show and hide transitions. Callers subscribe to OnDone, call Initialize with the
 * targets, then call StartTransition, which hands the stored targets to the subclass's
 * DoTransition. Subscribing first matters, because instant transitions raise OnDone inside
 * StartTransition itself.
 */
using System;
using UnityEngine;

using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.UI
{
    public abstract class Transition
    {
        public event Action OnDone;
        private AnimationTargets _animationTargets;

        protected abstract void DoTransition(AnimationTargets animationTargets);

        public virtual void Initialize(AnimationTargets animationTargets)
        {
            _animationTargets = animationTargets;
        }

        public void StartTransition()
        {
            // Without a prior Initialize, the call only logs a warning and nothing runs.
            if (_animationTargets == null)
            {
                Log.UI.LogWarningFormat("Trying to start transition without target");
                return;
            }
            
            DoTransition(_animationTargets);
        }

        public virtual void StopTransition() { }

        protected void NotifyOnDone()
        {
            // The null check avoids invoking an event that has no subscribers.
            if (OnDone != null)
            {
                OnDone();
            }
        }
    }
}
