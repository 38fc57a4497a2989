/*
 * Spawns an entity when its chunk spawns. It listens on the parent VenusChunk's chunk, adds an
 * entity of the configured type 1.5 units along z from the pad, rotated 180 degrees about up, and
 * colors it from the chunk's color-group mapping. It reports its one color group, draws an editor
 * preview of the prefab in that group's color, and outlines its block with gizmos.
 */
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class EntitySpawnPad : MonoBehaviour, ILevelColorGroupProvider, IPreviewable
    {
        /// <summary>
        /// The same offset is used for spawning and for the preview, so the preview matches where
        /// the entity appears.
        /// </summary>
        private static readonly Vector3 SpawnPositionOffset = new Vector3(0, 0, 1.5f);
        [SerializeField] private EntityType _entityType = null;
        [SerializeField] private ColorGroupType _colorGroup = ColorGroupType.A;

        private VenusChunk _chunk;
        private ColorGroupType[] _cachedColorGroups;

        public ColorGroupType ColorGroup
        {
            get { return _colorGroup; }
        }

        private void Awake()
        {
            // The pad must sit under a VenusChunk, otherwise the next line dereferences null.
            _chunk = GetComponentInParent<VenusChunk>();
            _chunk.Chunk.OnSpawned.AddListener(Chunk_OnSpawned);
        }

        private void Chunk_OnSpawned(NORLAFEN.RunnerCore.BuildingBlocks.Chunk chunk)
        {
            var context = _chunk.Context;

            context.EntityManager.AddEntity(
                    _entityType.Prefab,
                    transform.position + SpawnPositionOffset,
                    Quaternion.AngleAxis(180, Vector3.up),
                    (entity) =>
                    {
                        // The color is assigned before entity.Spawn, so the ColoredEntity already
                        // has its group color when it is spawned.
                        var coloredEntity = entity.GetComponent<ColoredEntity>();
                        if (coloredEntity != null)
                        {
                            var actualColor = context.ColorGroupManager.GetColor(_colorGroup);
                            coloredEntity.AssignedColor = actualColor;
                        }

                        entity.Spawn(_entityType, transform.position + SpawnPositionOffset);
                    }
                );
        }

        public ColorGroupType[] ColorGroups
        {
            get
            {
                // Built lazily once, so a later change to _colorGroup is not reflected in this
                // array.
                if (_cachedColorGroups == null)
                {
                    _cachedColorGroups = new ColorGroupType[] { _colorGroup };
                }

                return _cachedColorGroups;
            }
        }

        void IPreviewable.DrawPreview(PreviewDrawProperties properties)
        {
            // Without an entity type there is nothing to preview.
            if (_entityType == null)
            {
                return;
            }

            GameObject go = _entityType.Prefab.gameObject;

            ColoredEntityUtils.RenderPrefabColoredGameObject(
                _entityType,
                properties.Camera,
                go,
                transform,
                SpawnPositionOffset,
                _colorGroup);
        }

        Bounds IPreviewable.WorldBounds
        {
            // The preview bounds are a unit box at the pad itself, not at the offset spawn
            // position.
            get { return new Bounds(transform.position, Vector3.one); }
        }

        void OnDrawGizmos()
        {
            Bounds blockBounds = WorldConstants.GetBlockWorldBounds(transform.position, new Vector3i(1, 1, 1));
            // A fully transparent filled cube is drawn under the yellow wire outline.
            Gizmos.color = new Color(0, 0, 0, 0.00f);
            Gizmos.DrawCube(blockBounds.center, blockBounds.size);

            Gizmos.color = new Color(1, 1, 0, 1.00f);
            Gizmos.DrawWireCube(blockBounds.center, blockBounds.size);
        }

        void OnDrawGizmosSelected()
        {
            Bounds blockBounds = WorldConstants.GetBlockWorldBounds(transform.position, new Vector3i(1, 1, 1));

            Gizmos.color = new Color(1, 0, 1, 1f);
            Gizmos.DrawWireCube(blockBounds.center, blockBounds.size);
        }

        GameObject IPreviewable.gameObject
        {
            get { return gameObject; }
        }
    }
}
