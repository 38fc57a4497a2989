/*
 * Scales the object by an animation curve over time, and can restart after a pause. On enable it
 * can restore the scale captured in Awake and start a bounce. Disabling stops every running
 * coroutine; a bounce starts again on re-enable only if bounce-on-enable is set.
 */
using System.Collections;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class BounceUI : MonoBehaviour
    {
        [SerializeField] private bool _doLoop = true;
        [SerializeField] private bool _doResetRotationOnEnable = true;
        [SerializeField] private bool _doBounceOnEnable = true;

        [SerializeField] private AnimationCurve _bounceCurve = null;
        [SerializeField] private Vector3 _bounceAmplitude;
        [SerializeField] private float _waitTimeBetweenLoops = 0f;

        private Vector3 _originalScale = Vector3.one;

        private void Awake()
        {
            _originalScale = transform.localScale;
        }

        private void OnEnable()
        {
            if (_doResetRotationOnEnable)
            {
                transform.localScale = _originalScale;
            }

            if (_doBounceOnEnable)
            {
                DoBounce();
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void DoBounce()
        {
            StartCoroutine(Bounce());
        }

        private IEnumerator Bounce()
        {
            float startTime = Time.time;
            // The duration is the time of the curve's last key, so the curve needs at least one
            // key.
            float endTime = startTime + _bounceCurve[_bounceCurve.keys.Length - 1].time;

            while (Time.time < endTime)
            {
                float t = Time.time - startTime;
                float v = _bounceCurve.Evaluate(t);

                // The scale is the captured scale times the curve value, e.g. (1,1,1) with a value
                // of 1.2 gives (1.2,1.2,1.2).
                transform.localScale = _originalScale * v;

                yield return 0;
            }

            if (_doLoop)
            {
                yield return new WaitForSeconds(_waitTimeBetweenLoops);
                // Each repeat runs as a fresh coroutine started after the wait.
                StartCoroutine(Bounce());
            }
        }
    }
}
