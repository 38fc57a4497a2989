/*
 * Feeds a MovingEntity, just before it spawns, with waypoints taken from this object's children in
 * child order, plus movement options. A single SpawnConfig instance is reused for every entity,
 * and the child list is cached on first use. MirrorCallback mirrors the path across x and, for
 * ping-pong paths, flips the start direction.
 */
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class MovingEntitySpawnConfig : EntitySpawnConfigBase, IMirrorableCallback
    {
        [SerializeField] private int _startNodeIndex = 0;
        [SerializeField] private bool _pingPongNodes = true;
        [SerializeField] private bool _reverseDirection = false;
        [SerializeField] private TriggerBase _triggerOrNull = null;
        [SerializeField] private bool _spawnHidden = false;

        private Transform[] _nodes;
        /// <summary>
        /// This one instance is handed to each entity by reference, so a later PreSpawnApply
        /// overwrites what earlier entities hold.
        /// </summary>
        private MovingEntity.SpawnConfig _spawnConfig = new MovingEntity.SpawnConfig();

        public override void PreSpawnApply(EntityController entity)
        {
            var movingEntity = entity.GetComponent<MovingEntity>();
            // Without a MovingEntity it logs an error, and the entity keeps whatever config it
            // already has.
            if (movingEntity == null)
            {
                Debug.LogError(string.Format(
                    "Cannot apply MovingEntitySpawnConfig to '{0}' because the entity type doesn't have a MovingEntity component", name), this);
                return;
            }

            PopulateNodes();
            _spawnConfig.PingPongWaypoints = _pingPongNodes;
            _spawnConfig.Waypoints = _nodes;
            _spawnConfig.TriggerOrNull = _triggerOrNull;
            _spawnConfig.ReverseMoveDirection = _reverseDirection;
            _spawnConfig.StartWaypointIndex = _startNodeIndex;
            _spawnConfig.SpawnHidden = _spawnHidden;

            movingEntity.SetupSpawnConfig(_spawnConfig);
        }

        private void PopulateNodes()
        {
            // Filled once, so children added or reordered afterwards are not picked up.
            if (_nodes == null)
            {
                _nodes = new Transform[transform.childCount];

                for (int i = 0; i < _nodes.Length; i++)
                {
                    _nodes[i] = transform.GetChild(i);
                }
            }
        }

        public void MirrorCallback()
        {
            PopulateNodes();

            if (_pingPongNodes)
            {
                _reverseDirection = !_reverseDirection;
            }

            // Negates each node's local x. For example, a node at local x = 2 moves to -2.
            for (int i = 0; i < _nodes.Length; i++)
            {
                var p = _nodes[i].localPosition;
                p.x = p.x * -1;
                _nodes[i].localPosition = p;
            }
        }

        private void OnDrawGizmos()
        {
            // Draws from the live children, not the cached array, so newly added nodes still show
            // in the editor.
            for (int i = 0; i < transform.childCount; i++)
            {
                Gizmos.DrawCube(transform.GetChild(i).position, Vector3.one);
            }
        }
    }
}
