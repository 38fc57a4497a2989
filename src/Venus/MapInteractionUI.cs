/*
 * Spins the 3D map model around its up axis from mouse drags, lets the spin coast with damping
 * after release, and can turn a chosen level node to face the camera. The slice's initialize step
 * subscribes to map loading and builds the map. Once the map loads, the map's layer mask and the
 * camera direction flattened onto the map's up plane are cached, and the configured show mode is
 * applied. The owner polls UpdateMapInteraction each frame; it does nothing until a map model is
 * loaded. Progression changes and context updates only refresh the level displays.
 */
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class MapInteractionUI : MonoBehaviour
    {
        const float kInputRayLength = 300f;

        [SerializeField]
        private Slice _slice;

        [SerializeField, Header("Systems")]
        private MapSetupUI _mapSetup;

        [SerializeField]
        private MapInteractionConfig _config;

        [SerializeField]
        private ProgressionSystem _progressionSystem;
        

        [SerializeField, Header("Controls")]
        private Camera _mapCamera;

        [SerializeField]
        private NORLAFENButton _previousMapButton;

        [SerializeField]
        private NORLAFENButton _nextMapButton;

        /// <summary>
        /// Degrees turned per frame. Drags set it, and after release it is reused as momentum that
        /// decays until it falls under the configured threshold.
        /// </summary>
        float _angularVelocity;
        /// <summary>
        /// Vector from the map center to the last drag point. Zero means there was no previous
        /// frame, so the first drag frame only records a point.
        /// </summary>
        Vector3 _prevFrameCenterToInputPoint = Vector3.zero;
        /// <summary>
        /// Camera direction flattened onto the map's up plane. Level node angles are measured from
        /// it, so an angle of 0 means the node faces the camera.
        /// </summary>
        Vector3 _mapToCameraDirection;
        /// <summary>
        /// The map surface point being dragged, or null when no drag has latched onto the map.
        /// </summary>
        RaycastHit? _mapColliderHit;
        int _mapModelLayer;

        int _focusedLevelNodeIndex;
        int _autoFocusTargetIndex;
        float _autoFocusAngle;
        bool _doAutoFocusOnTargetIndex;


        GameObject _mapModelGO => _mapSetup.MapModel.gameObject;

        private void Awake()
        {
            _slice.OnInitialize += Slice_OnInitialize;
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnUpdateContext += Slice_OnUpdateContext;
            _progressionSystem.OnMapProgressionUpdated += ProgressionSystem_OnMapProgressionUpdated;
        }

        private void OnDestroy()
        {
            _progressionSystem.OnMapProgressionUpdated -= ProgressionSystem_OnMapProgressionUpdated;
        }

        private void Slice_OnUpdateContext()
        {
            _mapSetup.RefreshLevelDisplays();
        }

        private void Slice_OnInitialize()
        {
            // The loaded handler is attached before BuildMap, so it is already in place if the map
            // finishes loading during that call.
            _mapSetup.OnMapLoaded += MapSetup_OnMapLoaded;
            _mapSetup.BuildMap();

            _previousMapButton.OnClick.AddListener(PreviousMapButton_OnClicked);
            _nextMapButton.OnClick.AddListener(NextMapButton_OnClicked);
        }

        private void Slice_OnPrepareShow()
        {
            UpdateNextPrevButtons();
        }

        private void ProgressionSystem_OnMapProgressionUpdated(MapProgression progression)
        {
            _mapSetup.RefreshLevelDisplays();
        }

        private void MapSetup_OnMapLoaded()
        {
            // Converts the layer index into a bitmask for Physics.RaycastAll; for example, layer 8
            // becomes 256.
            _mapModelLayer = 1 << _mapModelGO.layer;
            var camToMap = _mapCamera.transform.position - _mapModelGO.transform.position;
            // Removing the up component keeps the reference direction flat relative to the map, so
            // SignedAngle around up measures only the spin.
            _mapToCameraDirection = Vector3.ProjectOnPlane(camToMap, _mapModelGO.transform.up);
            DebugDrawRay(new Ray(_mapModelGO.transform.position, _mapToCameraDirection), Color.red, kInputRayLength);

            AutoFocus();
        }

        private void AutoFocus()
        {
            if (!_mapSetup.HasLoadedMapModel)
            {
                return;
            }

            // The Spin modes only set a target that UpdateMapInteraction eases toward while the
            // button is up. The SetRotation modes rotate the model at once by the negative angle,
            // which lines the node up with the camera direction.
            switch (_config.ShowMode)
            {
                case MapInteractionConfig.ShowSetting.NoCentering:
                    break;

                case MapInteractionConfig.ShowSetting.SpinToLatestUnlockedLevel:
                    {
                        _autoFocusTargetIndex = _mapSetup.HighestUnlockedLevelIndex;
                        _doAutoFocusOnTargetIndex = true;
                    }
                    break;

                case MapInteractionConfig.ShowSetting.SetRotationToLatestUnlockedLevel:
                    {
                        var levelNodeAngle = GetAngleToLevelNode(_mapToCameraDirection, _mapSetup.HighestUnlockedLevelIndex);
                        _mapModelGO.transform.Rotate(0f, -levelNodeAngle, 0f);
                    }
                    break;

                case MapInteractionConfig.ShowSetting.SpinToLatestPlayedLevel:
                    {
                        _autoFocusTargetIndex = _mapSetup.LatestPlayedLevelIndex;
                        _doAutoFocusOnTargetIndex = true;
                    }
                    break;

                case MapInteractionConfig.ShowSetting.SetRotationToLatestPlayedLevel:
                    {
                        var levelNodeAngle = GetAngleToLevelNode(_mapToCameraDirection, _mapSetup.LatestPlayedLevelIndex);
                        _mapModelGO.transform.Rotate(0f, -levelNodeAngle, 0f);
                    }
                    break;
            }
        }

        public void UpdateMapInteraction()
        {
            if (!_mapSetup.HasLoadedMapModel)
            {
                return;
            }

            if (Input.GetMouseButton(0))
            {
                // When the player grabs and interacts with the map, we no longer want to automate the spin.
                _doAutoFocusOnTargetIndex = false;

                var ray = _mapCamera.ScreenPointToRay(Input.mousePosition);
                DebugDrawRay(ray, Color.green);

                var hits = Physics.RaycastAll(ray, kInputRayLength, _mapModelLayer);
                if (hits.Length > 0)
                {
                    RaycastHit? closestHit = null;
                    foreach (var h in hits)
                    {
                        if (!closestHit.HasValue || closestHit.Value.distance > h.distance)
                        {
                            closestHit = h;
                        }
                    }

                    // A drag latches only when the nearest hit is the map model itself and no drag
                    // is active yet, so pressing on something in front of the map does not start a
                    // spin.
                    if (closestHit.Value.transform.gameObject == _mapModelGO && _mapColliderHit == null)
                    {
                        _mapColliderHit = hits[0];
                    }
                }

                if (_mapColliderHit != null)
                {
                    // Each frame the stored point is replaced by this frame's hit on the map. If
                    // the ray misses the map, the old point is reused, the angle comes out zero
                    // and the map does not turn.
                    foreach (var h in hits)
                    {
                        if (h.transform.gameObject == _mapModelGO)
                        {
                            _mapColliderHit = h;
                        }
                    }

                    var mapCenter = _mapModelGO.transform.position;
                    var centerToInputPoint = _mapColliderHit.Value.point - mapCenter;

                    if (_prevFrameCenterToInputPoint != Vector3.zero)
                    {
                        // The signed angle between the last and current center-to-point vectors,
                        // taken about the map's up axis, is applied directly. For example, a drag
                        // sweeping 5 degrees turns the map 5 degrees and leaves 5 as momentum.
                        _angularVelocity = Vector3.SignedAngle(_prevFrameCenterToInputPoint, centerToInputPoint, _mapModelGO.transform.up);
                        _mapModelGO.transform.Rotate(0f, _angularVelocity, 0f);
                    }
                    
                    _prevFrameCenterToInputPoint = centerToInputPoint;

                    var t = new Ray(mapCenter, _prevFrameCenterToInputPoint);
                    DebugDrawRay(t, Color.blue);
                }
            }
            else
            {
                _mapColliderHit = null;

                if (Input.GetMouseButtonUp(0))
                {
                    // Clearing the previous vector on release makes the next drag start fresh
                    // instead of jumping from the old point.
                    _prevFrameCenterToInputPoint = Vector3.zero;
                }

                // The closest node's angle only matters when auto-focus is on, and then the
                // target's angle replaces it; with auto-focus off, only momentum applies.
                float angleBetweenCenterAndCameraToClosestLevelNode = GetAngleToLevelNode(_mapToCameraDirection, GetClosestLevelNodeIndex(_mapToCameraDirection));

                if (_doAutoFocusOnTargetIndex)
                {
                    angleBetweenCenterAndCameraToClosestLevelNode = GetAngleToLevelNode(_mapToCameraDirection, _autoFocusTargetIndex);
                }

                _autoFocusAngle = -angleBetweenCenterAndCameraToClosestLevelNode;

                // Momentum decays by a fraction of itself each frame; for example, velocity 10
                // with factor 2 and deltaTime 0.05 leaves 9. Auto-focus waits until momentum drops
                // under the threshold.
                if (Mathf.Abs(_angularVelocity) > _config.AngularVelocityThreshold)
                {
                    _angularVelocity -= _angularVelocity * _config.AngularVelocityDampeningFactor * Time.deltaTime;
                    _mapModelGO.transform.Rotate(0f, _angularVelocity, 0f);
                }
                else if (_doAutoFocusOnTargetIndex && Mathf.Abs(_autoFocusAngle) > _config.AutoFocusSnappingThreshold)
                {
                    // Turning by a fraction of the remaining angle, which is recomputed each
                    // frame, eases the map in. For example, 20 degrees left with speed 5 at
                    // deltaTime 0.02 turns 2 degrees this frame.
                    _autoFocusAngle *= _config.AutoFocusingSpeed * Time.deltaTime;
                    _mapModelGO.transform.Rotate(0f, _autoFocusAngle, 0f);
                }
                else if (_doAutoFocusOnTargetIndex)
                {
                    // Inside the snap threshold the rest of the angle is applied at once, and both
                    // the focused and target indices become the node now nearest the camera.
                    _mapModelGO.transform.Rotate(0f, _autoFocusAngle, 0f);
                    _autoFocusAngle = 0f;
                    _focusedLevelNodeIndex = GetClosestLevelNodeIndex(_mapToCameraDirection);
                    _autoFocusTargetIndex = _focusedLevelNodeIndex;
                }
            }
        }

        /// <summary>
        /// Returns 0 when there are no level displays; on a tie the earlier index is kept because
        /// the comparison is strict.
        /// </summary>
        private int GetClosestLevelNodeIndex(Vector3 v)
        {
            var closestAngle = float.PositiveInfinity;
            var closestIndex = 0;
            for (int i = 0; i < _mapSetup.AllLevelDisplays.Count; i++)
            {
                var angle = GetAngleToLevelNode(v, i);
                if (Mathf.Abs(angle) < Mathf.Abs(closestAngle))
                {
                    closestAngle = angle;
                    closestIndex = i;
                }
            }

            return closestIndex;
        }

        private float GetAngleToLevelNode(Vector3 v, int nodeIndex)
        {
            // Wraps indices at or above Count back into range; for example, 7 with 5 displays
            // becomes 2. Negative indices are not wrapped.
            nodeIndex = nodeIndex % _mapSetup.AllLevelDisplays.Count;
            var localNodePosition = _mapSetup.AllLevelDisplays[nodeIndex].transform.position - _mapModelGO.transform.position;
            var localNodePositionOnUpPlane = Vector3.ProjectOnPlane(localNodePosition, _mapModelGO.transform.up);
            // Gives degrees from -180 to 180 about the map's up axis, with the sign showing which
            // side of the reference direction the node lies on.
            var angle = Vector3.SignedAngle(v, localNodePositionOnUpPlane, _mapModelGO.transform.up);
            return angle;
        }

        private void DebugDrawRay(Ray ray, Color c, float duration = -1f)
        {
            // The value -1 means no duration was given, so the ray is drawn for a single frame.
            if (duration == -1f)
            {
                Debug.DrawRay(ray.origin, ray.direction * kInputRayLength, c);
            }
            else
            {
                Debug.DrawRay(ray.origin, ray.direction * kInputRayLength, c, duration);
            }
        }

        public void PreviousMapButton_OnClicked()
        {
            _mapSetup.MoveMapInDirection(-1);
            UpdateNextPrevButtons();
        }

        public void NextMapButton_OnClicked()
        {
            _mapSetup.MoveMapInDirection(1);
            UpdateNextPrevButtons();
        }

        void UpdateNextPrevButtons()
        {
            _previousMapButton.gameObject.SetActive(_mapSetup.HasMapInDirection(-1));
            _nextMapButton.gameObject.SetActive(_mapSetup.HasMapInDirection(1));
        }

        private void PreviousLevelButton_OnClicked()
        {
            _autoFocusTargetIndex--;
            if (_autoFocusTargetIndex < 0)
            {
                _autoFocusTargetIndex = _mapSetup.AllLevelDisplays.Count - 1;
            }

            _doAutoFocusOnTargetIndex = true;
        }

        private void NextLevelButton_OnClicked()
        {
            // Steps the target forward, wrapping past the last level to 0, and turns on auto-focus
            // so the map eases there once momentum fades.
            _autoFocusTargetIndex++;
            if (_autoFocusTargetIndex >= _mapSetup.AllLevelDisplays.Count)
            {
                _autoFocusTargetIndex = 0;
            }

            _doAutoFocusOnTargetIndex = true;
        }
    }

}
