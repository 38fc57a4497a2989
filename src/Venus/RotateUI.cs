/*
 * Spins the object around an axis at a speed in degrees per second that does not depend on frame
 * rate. It can reset the rotation on enable.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class RotateUI : MonoBehaviour
    {
        [SerializeField] private bool _resetOnEnable = true;
        [SerializeField] private float _rotationSpeed = 30f;
        [SerializeField] private Vector3 _axis = Vector3.forward;
        
        private void OnEnable()
        {
            if(_resetOnEnable)
            {
                // This resets the world rotation, not the local one.
                gameObject.transform.rotation = Quaternion.identity;
            }
        }

        private void Update()
        {
            float modifiedRotationSpeed = _rotationSpeed * Time.deltaTime;
            // Negated, so a positive speed turns the object the negative way around the axis. At
            // 30 with 60 fps, that is 0.5 degrees per frame.
            modifiedRotationSpeed *= -1f;

            gameObject.transform.Rotate(_axis, modifiedRotationSpeed);
        }
    }
}
