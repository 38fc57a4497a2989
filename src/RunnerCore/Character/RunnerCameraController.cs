/*
 * Follow camera that tracks the character's body center. It keeps a fixed z offset, smooths its
 * height with exponential lerps clamped to a band around the character, and eases x toward a point
 * 85% of the way from a lane-centered reference to the character. UpdateCamera is public and has
 * to be called each frame from outside. ResetPosition snaps to the default offset, and
 * MoveThroughPortal carries the camera and lane reference across a character jump. A
 * CameraZoneDetector can cap the height or hold the camera still.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class RunnerCameraController : MonoBehaviour
    {
        [SerializeField]
        private CharacterMotor _characterMotion;

        [SerializeField]
        private RunnerCameraConfig _config;

        [SerializeField]
        private CameraZoneDetector _detector;

        /// <summary>
        /// Smoothed height and x carried between frames; the transform's y and x are written from
        /// these each update.
        /// </summary>
        private float _cameraCurrentHeight;
        private float _cameraCurrentX;

        [SerializeField]
        private float _maxOffsetY = 2.2f;

        [SerializeField]
        private float _minOffsetYScale = 0.25f;

        private float _cameraTargetX;
        /// <summary>
        /// World x of the lane the camera centers on; it shifts in 3-unit steps when the character
        /// strays more than 4.5 units from it.
        /// </summary>
        private float _cameraMiddleLanePosition;
        /// <summary>
        /// Smoothed vertical velocity of the character, updated only while grounded.
        /// </summary>
        private float _velocityY;

        public Transform TargetTransform => transform;
        public Vector3 DefaultCameraOffset => _config.DefaultCameraOffset;

        public void ResetPosition()
        {
            Vector3 cameraPositionTarget = _characterMotion.WorldBodyCenterPosition + DefaultCameraOffset;

            _cameraCurrentX = cameraPositionTarget.x;
            _cameraCurrentHeight = cameraPositionTarget.y;

            transform.position = cameraPositionTarget;

            _cameraMiddleLanePosition = cameraPositionTarget.x;
            transform.rotation = Quaternion.Euler(_config.DefaultCameraRotation);
        }

        public void MoveThroughPortal(Vector3 oldCharacterCenterPosition)
        {
            Vector3 originalPosition = transform.position;
            // The camera's offset from the old character center is reapplied to the new center, so
            // the framing survives the jump.
            Vector3 delta = originalPosition - oldCharacterCenterPosition;

            Vector3 newPosition = _characterMotion.WorldBodyCenterPosition + delta;

            _cameraCurrentX = newPosition.x;

            // Keeps the lane center's offset from the camera. A camera at x 1 with a lane center
            // at 0 gives diff -1, so the new lane center sits 1 left of the new camera x.
            float diff = _cameraMiddleLanePosition - originalPosition.x;

            _cameraMiddleLanePosition = newPosition.x + diff;

            transform.position = newPosition;
        }

        private void Awake()
        {
            // Detached so the world position is set only by this script and not carried by a
            // moving parent.
            transform.parent = null;
        }

        private void Start()
        {
            ResetPosition();

            // Replaces the character-relative height and x from ResetPosition with the bare offset
            // y and 0; the clamp and lerps in UpdateCamera then pull them back toward the
            // character.
            _cameraCurrentHeight = DefaultCameraOffset.y;
            _cameraCurrentX = 0;

            enabled = true;
        }

        public void UpdateCamera()
        {
            // Updates only when both the motor and a main camera exist.
            if (_characterMotion != null && UnityEngine.Camera.main != null)
            {
                UpdateCamera(_characterMotion.WorldBodyCenterPosition);
            }

            Debug.DrawRay(transform.position, Vector3.up, Color.blue, 10);
        }

        private float TraceHeight(Vector3 characterRootPosiition)
        {
            RaycastHit hit;
            var maxCameraHeight = Mathf.Infinity;
            var cameraPos = transform.position;
            float cameraMagnetDelta = 0.0f;
            cameraPos.y = _cameraCurrentHeight;

            var linecastStart = cameraPos;
            linecastStart.y = Mathf.Min(cameraPos.y - 2f, characterRootPosiition.y);
            var linecastEnd = cameraPos;

            linecastEnd.y = characterRootPosiition.y + DefaultCameraOffset.y + 1.0f;

            if (Physics.Linecast(linecastStart, linecastEnd, out hit, Layers.Environment.Mask))
            {
                if (Physics.Raycast(characterRootPosiition, Vector3.down, Layers.Environment.Mask))
                {
                    maxCameraHeight = hit.point.y - 1.0f;
                    cameraMagnetDelta = maxCameraHeight - cameraPos.y;
                }
            }

            Ray ray = UnityEngine.Camera.main.ViewportPointToRay(new Vector3(0.5f, 1f, 0));
            ray.origin = cameraPos + (Vector3.up * cameraMagnetDelta);

            if (Physics.Raycast(ray, out hit, 16f, Layers.Environment.Mask))
            {
                maxCameraHeight = hit.point.y - 1f;
            }

            return maxCameraHeight;
        }

        private void UpdateCamera(Vector3 characterPosition)
        {
            // With a default offset y of 4, the defaults keep the camera between 1 and 6.2 units
            // above the character.
            var characterToCameraPositiveLimitY = DefaultCameraOffset.y + _maxOffsetY;
            var characterToCameraNegativeLimitY = DefaultCameraOffset.y * _minOffsetYScale;

            transform.rotation = Quaternion.Euler(_config.DefaultCameraRotation);

            float targetHeight = characterPosition.y + DefaultCameraOffset.y;
            Vector3 cameraPosition = transform.position;

            cameraPosition.y = characterPosition.y;

            cameraPosition.y = targetHeight;
            cameraPosition.y = _cameraCurrentHeight;

            if (_characterMotion.Grounded)
            {
                // Averaged only on the ground, so jump velocity doesn't feed the camera's vertical
                // drift.
                _velocityY = Mathf.Lerp(_velocityY, _characterMotion.Velocity.y, 2f * Time.deltaTime);
            }

            // Drifts by the smoothed velocity only when that moves it toward the target: above it
            // while descending, or below it while rising.
            if (_cameraCurrentHeight > targetHeight && _velocityY < 0 || _cameraCurrentHeight < targetHeight && _velocityY > 0)
            {
                _cameraCurrentHeight += Time.deltaTime * _velocityY;
            }

            float maxCameraHeight;
            // In an active zone the target is capped at the zone's height. If the zone stops the
            // camera, the method returns before height, x and z are written, so the camera holds
            // its position this frame.
            if (_detector.InActiveZone)
            {
                maxCameraHeight = _detector.GetMaxCameraHeight();
                targetHeight = Mathf.Min(targetHeight, maxCameraHeight);

                if (_detector.StopsCamera())
                    return;
            }

            // While airborne, the camera holds any height between target minus the default jump
            // height and target, and only eases back when it leaves that band, so jumps don't bob
            // the view.
            float targetHeightWhenInAir = targetHeight - _characterMotion.Config.DefaultJumpHeight;

            if (_characterMotion.Grounded)
            {
                // 1 - exp(-5·dt) gives frame-rate-independent smoothing: at 60 fps about 8% of the
                // gap closes per frame.
                _cameraCurrentHeight = Mathf.Lerp(_cameraCurrentHeight, targetHeight, 1f - Mathf.Exp(-5f * Time.deltaTime));
            }
            else if (_cameraCurrentHeight <= targetHeightWhenInAir)
            {
                _cameraCurrentHeight = Mathf.Lerp(_cameraCurrentHeight, targetHeightWhenInAir, 1f - Mathf.Exp(-5f * Time.deltaTime));
            }
            else if (_cameraCurrentHeight >= targetHeight)
            {
                _cameraCurrentHeight = Mathf.Lerp(_cameraCurrentHeight, targetHeight, 1f - Mathf.Exp(-5f * Time.deltaTime));
            }

            var currentHeightDelta = _cameraCurrentHeight - characterPosition.y;

            // Hard clamp after smoothing keeps the camera inside the band regardless of the lerps.
            if (currentHeightDelta > characterToCameraPositiveLimitY)
            {
                targetHeight = characterPosition.y + characterToCameraPositiveLimitY;
                _cameraCurrentHeight = targetHeight;
            }
            else if (currentHeightDelta < characterToCameraNegativeLimitY)
            {
                targetHeight = characterPosition.y + characterToCameraNegativeLimitY;
                _cameraCurrentHeight = targetHeight;
            }

            var mod = characterPosition.x - _cameraMiddleLanePosition;

            // Example: character 6 right of the lane center gives floor(2) - 1 = 1, moving the
            // center 3 right; -6 gives -2 + 1 = -1, moving it 3 left.
            if (Mathf.Abs(mod) > 4.5f)
                _cameraMiddleLanePosition += (Mathf.Floor(mod / 3)  - Mathf.Sign(mod)) * 3;

            // Aims 85% of the way from lane center to character, e.g. lane 0 and character 3 give
            // 2.55.
            var nextCameraX = _cameraMiddleLanePosition + ((characterPosition.x - _cameraMiddleLanePosition) * 0.85f);

            _cameraCurrentX = Mathf.Lerp(_cameraCurrentX, nextCameraX, 1 - Mathf.Exp(-10f * Time.deltaTime));

            Vector3 position;
            position.x = _cameraCurrentX;
            position.y = _cameraCurrentHeight;
            // Depth isn't smoothed; it stays locked to the character's z plus the offset.
            position.z = characterPosition.z + DefaultCameraOffset.z;

            transform.position = position;
        }

        [System.Diagnostics.Conditional("CAMERA_DEBUG")]
        private void DebugLine(Vector3 from, Vector3 to, Color color, float duration)
        {
            Debug.DrawLine(from, to, color, duration);
        }

        [System.Diagnostics.Conditional("CAMERA_DEBUG")]
        private void DebugRay(Vector3 origin, Vector3 direction, Color color, float duration)
        {
            Debug.DrawRay(origin, direction, color, duration);
        }
    }
}
