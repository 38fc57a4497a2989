/*
 * Slows game time for a power in two phases: it eases the bullet-time modifier from 1 down to the
 * slowest scale over _transitionTimeIn, then eases it back to 1 over the rest of the power's base
 * duration. Both phases advance their clocks by deltaTime divided by the current modifier, so the
 * clocks run faster as the modifier drops. For example, at 0.05 a 0.016 step adds 0.32.
 * Deactivation stops both phases, and both deactivation and destruction reset the modifier to 1.
 */
using System.Collections;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class BulletTimePowerEffect : PowerEffect
    {
        [SerializeField]
        private MainCharacterSystem _mainCharacterSystem = null;
        [SerializeField]
        private float _transitionTimeIn = 0.15f;
        [SerializeField]
        private float _bulletTimeSlowestTimeScale = 0.05f;

        public override void OnActivated()
        {
            StartCoroutine(StartBulletTime());
        }

        public override void OnDeactivated()
        {
            StopAllCoroutines();
            NorlafenTime.Instance.BulletTimeModifier = 1f;
        }

        public override void OnDestroyed()
        {
            NorlafenTime.Instance.BulletTimeModifier = 1f;
        }

        private IEnumerator StartBulletTime()
        {
            float time = 0;
            while (time < _transitionTimeIn)
            {
                time += Time.deltaTime / NorlafenTime.Instance.BulletTimeModifier;

                var lerp = time / _transitionTimeIn;
                NorlafenTime.Instance.BulletTimeModifier = Mathf.Lerp(1, _bulletTimeSlowestTimeScale, lerp);
                yield return null;
            }

            // The return phase starts only after the slow-down loop has finished.
            yield return StartCoroutine(DoTransition());
        }

        private IEnumerator DoTransition()
        {
            float time = 0;
            // If BaseDuration is not greater than _transitionTimeIn, this loop is skipped and the
            // modifier jumps straight to 1.
            float transitionTime = Owner.Config.BaseDuration - _transitionTimeIn;
            while (time < transitionTime)
            {
                time += Time.deltaTime / NorlafenTime.Instance.BulletTimeModifier;

                // The square root makes the recovery fast at first. At a quarter of the time lerp
                // is 0.5, which with a slowest scale of 0.05 gives a modifier of 0.525.
                var lerp = Mathf.Sqrt(time / transitionTime);
                NorlafenTime.Instance.BulletTimeModifier = Mathf.Lerp(_bulletTimeSlowestTimeScale, 1, lerp);
                yield return null;
            }
            // Sets exactly 1 after the loop, which also covers the case where the loop never ran.
            NorlafenTime.Instance.BulletTimeModifier = 1f;
        }
    }
}
