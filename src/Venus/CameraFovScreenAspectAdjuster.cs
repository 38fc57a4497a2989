/*
 * Sets the camera's field of view once per enable from its aspect ratio. Aspects above the max get
 * the maximum FOV; narrower ones get a larger FOV taken from a straight line.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class CameraFovScreenAspectAdjuster : MonoBehaviour
    {
        [SerializeField] private Camera _camera = null;
        [SerializeField] private float _maxAspect = 0.5625f;
        [SerializeField] private float _maxFov = 70f;
        [SerializeField] private float _scalingAspect = 0.46153846f;
        [SerializeField] private float _scalingFov = 90f;

        private void OnEnable()
        {
            if(_camera == null)
            {
                return;
            }

            _camera.fieldOfView = ComputeFov();
        }

        private float ComputeFov()
        {
            if (_camera.aspect > _maxAspect)
            {
                return _maxFov;
            }

            // With the defaults, aspect 0.5 gives t ≈ 0.619 and a FOV of about 82.4. At the
            // scaling aspect t is 1, giving 90, and narrower aspects go past 90 because the lerp
            // is unclamped.
            float t = (_camera.aspect - _maxAspect) / (_scalingAspect - _maxAspect);
            return Mathf.LerpUnclamped(_maxFov, _scalingFov, t);
        }

        private void OnValidate()
        {
            // Keeps the scaling aspect below the max aspect, so the divisor in ComputeFov is never
            // zero.
            _scalingAspect = Mathf.Min(_maxAspect - 0.0001f, _scalingAspect);

            if(_camera == null)
            {
                return;
            }
        }
    }
}
