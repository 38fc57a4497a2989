/*
 * Hides targets by tweening each one's normalized X and Y position from where it is toward the
 * unit vector of the chosen direction over the configured time. Every target needs a
 * NormalizedPositionPropagator, because the two tweens read and write its normalized position
 * properties. All tweens share one completion handler, which raises OnDone on the first completion
 * only, guarded by a flag. StopTransition kills and clears every tween.
 */
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;

using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.UI
{
    public class SlideHideTransition : Transition
    {
        private readonly List<Tweener> _tweeners = new List<Tweener>();
        private float _time;
        private SlideDirection _direction;
        private bool _hasNotifiedOnDone;

        public SlideHideTransition(float time, SlideDirection fromDirection = SlideDirection.Left)
        {
            _time = time;
            _direction = fromDirection;
        }

        protected override void DoTransition(AnimationTargets animationTargets)
        {
            Vector2 direction = Vector2.zero;
            // Maps the direction to a unit vector. For example, Right gives (1,0), so X tweens to
            // 1 and Y to 0. Any unmapped value falls back to left with a warning.
            switch (_direction)
            {
                case SlideDirection.Left:
                    direction = Vector2.left;

                    break;
                case SlideDirection.Right:
                    direction = Vector2.right;

                    break;
                case SlideDirection.Up:
                    direction = Vector2.up;

                    break;
                case SlideDirection.Down:
                    direction = Vector2.down;

                    break;
                default:
                    Log.UI.LogWarningFormat("SlideTransition did not get a direction, using left as a fallback.");
                    direction = Vector2.left;

                    break;
            }

            for (int i = 0; i < animationTargets.AllTargets.Count; i++)
            {
                // The component is used without a null check, so each target must carry it.
                NormalizedPositionPropagator np = animationTargets.AllTargets[i].GetComponent<NormalizedPositionPropagator>();
                
                // CREATE THE X AND Y DOTWEENS FOR THE ANIMATION
                var xTween = DOTween.To(() => np.XPositionNormalized, x => np.XPositionNormalized = x, direction.x, _time).OnComplete(NotifyOnDoneOnce);
                // Every tween runs for the same _time, so the first completion stands for the
                // whole transition.
                var yTween = DOTween.To(() => np.YPositionNormalized, x => np.YPositionNormalized = x, direction.y, _time).OnComplete(NotifyOnDoneOnce);

                // The tweeners are kept only so StopTransition can kill them.
                _tweeners.Add(xTween);
                _tweeners.Add(yTween);
            }
        }

        public override void StopTransition()
        {
            base.StopTransition();

            for (int i = 0; i < _tweeners.Count; i++)
            {
                _tweeners[i].Kill();
            }

            _tweeners.Clear();
        }

        private void NotifyOnDoneOnce()
        {
            // The flag stays set afterwards, so completions from the remaining tweens are ignored.
            if (!_hasNotifiedOnDone)
            {
                NotifyOnDone();
                _hasNotifiedOnDone = true;
            }
        }
    }
}
