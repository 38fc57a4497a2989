/*
 * Shows a panel by snapping its background and default targets to zero scale and tweening both
 * back to full scale, with the background using a quarter of the configured time. OnDone is raised
 * once both tweens have completed and removed themselves. StopTransition kills and clears any
 * tween still running.
 */
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;

namespace NORLAFEN.Components.UI
{
    public class ScaleShowTransition : Transition
    {
        private float _time;
        private List<Tweener> _activeTweeners = new List<Tweener>();

        public ScaleShowTransition(float time)
        {
            _time = time;
        }

        protected override void DoTransition(AnimationTargets animationTargets)
        {
            // Do background target
            Transform bgTarget = animationTargets.BackgroundTarget;
            // Scale is reset first so the tween always starts from zero, whatever scale the target
            // was left at.
            bgTarget.localScale = Vector3.zero;

            // With _time 0.8 the background takes 0.2 seconds and the default target 0.8 seconds,
            // so OnDone follows the default target's completion.
            Tweener bgTweener = bgTarget.DOScale(1, _time * 0.25f); // background animates faster than default
            bgTweener.OnComplete(() => { NotifyOnDoneOnce(bgTweener); });

            _activeTweeners.Add(bgTweener);

            // Do default target
            RectTransform defaultTarget = animationTargets.DefaultTarget;
            defaultTarget.localScale = Vector3.zero;

            Tweener defaultTweener = defaultTarget.DOScale(1, _time);
            defaultTweener.OnComplete(() => { NotifyOnDoneOnce(defaultTweener); });

            _activeTweeners.Add(defaultTweener);
        }

        public override void StopTransition()
        {
            base.StopTransition();

            for (int i = 0; i < _activeTweeners.Count; i++)
            {
                _activeTweeners[i].Kill();
            }

            _activeTweeners.Clear();
        }

        private void NotifyOnDoneOnce(Tweener t)
        {
            // Each completed tween is killed and dropped from the list. The last removal brings
            // the count to zero and triggers OnDone.
            t.Kill();
            _activeTweeners.Remove(t);

            if (_activeTweeners.Count == 0)
            {
                NotifyOnDone();
            }
        }
    }
}
