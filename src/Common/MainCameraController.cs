/*
 * A camera that copies a target transform's position and rotation every LateUpdate, adding a shake
 * offset driven by a DOTween tween.
 */
using UnityEngine;
using DG.Tweening;

namespace NORLAFEN.Common
{
    public class MainCameraController : MonoBehaviour
    {
        [SerializeField] private float _shakeStrength = 1.5f;
        [SerializeField] private float _shakeDuration = 0.4f;
        private Vector3 _shake;

        public Transform CurrentTransformTarget;

        private void LateUpdate()
        {
            if (CurrentTransformTarget != null)
            {
                transform.position = CurrentTransformTarget.position + _shake;
                transform.rotation = CurrentTransformTarget.rotation;
            }
        }

        public void Shake()
        {
            // The getter returns zero, so the tween shakes the offset around zero. Only position
            // is shaken, not rotation.
            DOTween.Shake(() => Vector3.zero, (Vector3 shake) => _shake = shake, _shakeDuration, _shakeStrength);
        }
    }
}
