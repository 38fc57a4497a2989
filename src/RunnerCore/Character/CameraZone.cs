/*
 * A box of cells that limits the camera while the character is inside it. Awake builds a trigger
 * BoxCollider sized from _size. A CameraZoneDetector that overlaps the zone records it and stores
 * itself in Detector, which the zone uses to unregister itself when disabled.
 */
using NORLAFEN.RunnerCore.BuildingBlocks;
using UnityEngine;

namespace NORLAFEN.RunnerCore.Character
{
    public class CameraZone : MonoBehaviour, ICellMirrorable
    {
        [SerializeField]
        private bool _stopsCamera = false;

        [SerializeField]
        private Vector3i _size = new Vector3i(3, 2, 4);

        [SerializeField]
        private float _topOffsetY = 1;

        int ICellMirrorable.MirrorCellWidth
        {
            get { return _size.x; }
        }

        public bool StopsCamera
        {
            get { return _stopsCamera; }
        }

        public CameraZoneDetector Detector { get; set; }

        public float GetMaxHeight()
        {
            // Example: a zone at y 0 with _size.y 2 and _topOffsetY 1 gives 0 + 2 * 2 - 1 = 3.
            return transform.position.y + _size.y * WorldConstants.CellHeight - _topOffsetY;
        }

        private void OnDisable()
        {
            if (Detector != null)
            {
                // Removing itself here keeps the zone from staying listed in the detector after it
                // is disabled.
                Detector.RemoveZone(this);
            }

            Detector = null;
        }

        private void Reset()
        {
            // set layer
            gameObject.layer = Layers.CharacterTrigger.Value;
        }

        private void Awake()
        {
                var col = gameObject.AddComponent<BoxCollider>();
                var config = WorldConstants.GetBlockLocalBounds(_size);
                col.isTrigger = true;
                // The collider uses the same cell-based bounds as the gizmo below, so what the
                // editor draws matches the trigger.
                col.center = config.center;
                col.size = config.size;

            gameObject.layer = Layers.CharacterTrigger.Value;
        }

        private void OnDrawGizmos()
        {
            var config = WorldConstants.GetBlockWorldBounds(transform.position, _size);
            Gizmos.DrawWireCube(config.center, config.size);
        }
    }
}
