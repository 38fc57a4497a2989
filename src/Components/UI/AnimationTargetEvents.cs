/*
 * Exposes two completion callbacks on an object that must also carry an Animator. Each Fire method
 * invokes its delegate only when something is subscribed, so firing with no listeners does
 * nothing.
 */
using NORLAFEN.Common;
using System;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    [RequireComponent(typeof(Animator))]
    public class AnimationTargetEvents : MonoBehaviour
    {
        public Action OnAnimateInDone;
        public Action OnAnimateOutDone;

        // Public methods
        public void FireAnimateInDoneEvent()
        {
            if (OnAnimateInDone != null)
            {
                OnAnimateInDone.Invoke();
            }
        }

        public void FireAnimateOutDoneEvent()
        {
            if (OnAnimateOutDone != null)
            {
                OnAnimateOutDone.Invoke();
            }
        }
    }
}
