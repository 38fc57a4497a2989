/*
 * Hides a panel by tweening its background and default targets down to zero scale over the
 * configured time, and raises OnDone once both tweens have completed. Each tween removes itself
 * from the active list when it completes. StopTransition kills whatever is still running and
 * clears the list.
 */
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;

namespace NORLAFEN.Components.UI
{
    public class ScaleHideTransition : Transition
    {
        private float _time;
        private List<Tweener> _activeTweeners = new List<Tweener>();

        public ScaleHideTransition(float time)
        {
            _time = time;
        }

        protected override void DoTransition(AnimationTargets animationTargets)
        {
            // Do background target
            Transform bgTarget = animationTargets.BackgroundTarget;

            Tweener bgTweener = bgTarget.DOScale(0, _time);
            // Each completion removes only its own tweener, and OnDone fires when the second one
            // is gone.
            bgTweener.OnComplete(() => { NotifyOnDoneOnce(bgTweener); });
            _activeTweeners.Add(bgTweener);

            // Do default target
            Transform defaultTarget = animationTargets.DefaultTarget;

            Tweener fgTweener = defaultTarget.DOScale(0, _time);
            fgTweener.OnComplete(() => { NotifyOnDoneOnce(fgTweener); });
            _activeTweeners.Add(fgTweener);
        }

        public override void StopTransition()
        {
            base.StopTransition();

            for (int i = 0; i < _activeTweeners.Count; i++)
            {
                // Killing a tween this way does not run its OnComplete, so a stopped transition
                // does not raise OnDone.
                _activeTweeners[i].Kill();
            }

            _activeTweeners.Clear();
        }

        private void NotifyOnDoneOnce(Tweener t)
        {
            _activeTweeners.Remove(t);

            if (_activeTweeners.Count == 0)
            {
                NotifyOnDone();
            }
        }
    }
}
