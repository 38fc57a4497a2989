/*
 * Rotates the object away from its starting Euler angles by a curve-scaled amount around a chosen
 * axis, and can repeat after a pause. On enable it can restore the angles captured in Awake and
 * start a shake. Disabling stops all running shakes.
 */
using System.Collections;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class ShakeUI : MonoBehaviour
    {
        [SerializeField] private bool _doLoop = true;
        [SerializeField] private bool _doResetRotationOnEnable = true;
        [SerializeField] private bool _doShakeOnEnable = true;

        [SerializeField] private AnimationCurve _shakeCurve = null;
        [SerializeField] private Vector3 _shakeAroundAxis = Vector3.zero;
        [SerializeField] private float _shakeAmplitude = 0f;
        [SerializeField] private float _waitTimeBetweenLoops = 0f;

        private Vector3 _originalEulerRotation = Vector3.zero;

        private void Awake()
        {
            _originalEulerRotation = transform.localEulerAngles;
        }

        private void OnEnable()
        {
            if(_doResetRotationOnEnable)
            {
                transform.localEulerAngles = _originalEulerRotation;
            }

            if(_doShakeOnEnable)
            {
                DoShake();
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void DoShake()
        {
            StartCoroutine(Shake());
        }

        private IEnumerator Shake()
        {
            float startTime = Time.time;
            // The curve needs at least one key, since the time of its last key sets the duration.
            float endTime = startTime + _shakeCurve[_shakeCurve.keys.Length - 1].time;

            while(Time.time < endTime)
            {
                float t = Time.time - startTime;
                float v = _shakeCurve.Evaluate(t);

                // The offset is the axis direction times the amplitude times the curve value: axis
                // (0,0,2), amplitude 10 and value 0.5 add 5 degrees on z. A zero axis normalizes
                // to zero, so nothing moves.
                transform.localEulerAngles = _originalEulerRotation + _shakeAroundAxis.normalized * _shakeAmplitude * v;

                yield return 0;
            }

            if(_doLoop)
            {
                yield return new WaitForSeconds(_waitTimeBetweenLoops);
                // Each repeat is a new coroutine started after the wait, so disabling ends the
                // loop.
                StartCoroutine(Shake());
            }
        }
    }
}
