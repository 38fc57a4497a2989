/*
 * Owns the live entity list and its pool. AddEntity queues a spawn job on the shared WorkerQueue,
 * so the entity is pooled, set up and registered later, then handed to the callback.
 * CleanupEntities, given the observer's z, despawns entities more than 50 units behind it. It then
 * returns each fully Despawned entity to the pool, parks it far below the level and removes it
 * from the list. CleanupAllEntities force-despawns everything, and FindEntitiesWithinSphere is a
 * static physics query.
 */
using System.Collections;
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Components.Pooling;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.RunnerCore.Entities
{
    public class EntityManager
    {
        private const float EntityCleanupDistance = 50f;
        /// <summary>
        /// Shared buffer of 100 colliders; overlaps beyond that count are not returned.
        /// </summary>
        private static Collider[] _colliderCache = new Collider[100];

        private List<EntityController> _entities = new List<EntityController>();
        private List<EntityController> _despawnList = new List<EntityController>();
        private SpawnPool _entitySpawnPool;

        public EntityManager(SpawnPool entityPool)
        {
            _entitySpawnPool = entityPool;
        }

        public void AddEntity(EntityController prefab, Vector3 position, Quaternion rotation, System.Action<EntityController> onSpawned)
        {
            // The callback runs only when the queue executes the job, not during this call.
            SingletonMonoBehaviour<WorkerQueue>.Instance.Enqueue(SpawnJob(prefab, position, rotation, onSpawned));
        }

        IEnumerator SpawnJob(EntityController prefab, Vector3 position, Quaternion rotation, System.Action<EntityController> onSpawned)
        {
            EntityController entity = _entitySpawnPool.Spawn<EntityController>(prefab, position, rotation);

            // Setup comes before registration and the callback, so a Spawn call made by the caller
            // finds the manager and cached transform set.
            entity.Setup(this);

            _entities.Add(entity);
            onSpawned(entity);
            yield return null;
        }


        public void CleanupEntities(float observerPositionZ)
        {
            _despawnList.Clear();

            // The count is taken once; removals wait for _despawnList, so indices stay valid
            // across both passes.
            int entityCount = _entities.Count;

            for (int i = 0; i < entityCount; i++)
            {
                EntityController entity = _entities[i];
                // Example: an observer at z 200 despawns entities below z 150.
                if (entity.WorldPosition.z < observerPositionZ - EntityCleanupDistance)
                {
                    entity.Despawn();
                }
            }

            for (int i = 0; i < entityCount; i++)
            {
                EntityController entity = _entities[i];
                // This pass also catches entities that became Despawned elsewhere. Entities still
                // held by other references stay Despawning and are checked on later calls.
                if (entity.SpawnState == EntityController.SpawnStateType.Despawned)
                {
                    _entitySpawnPool.Despawn(entity.transform);
                    // Set through WorldPosition so the cached position matches the parked
                    // transform.
                    entity.WorldPosition = new Vector3(0f, -1000f, 0f);
                    _despawnList.Add(entity);
                }
            }

            foreach (var entity in _despawnList)
            {
                _entities.Remove(entity);
            }
        }

        public void CleanupAllEntities()
        {
            for (int i = 0; i < _entities.Count; i++)
            {
                EntityController entity = _entities[i];
                entity.ForceDespawnNow();
                _entitySpawnPool.Despawn(entity.transform);
                entity.transform.position = new Vector3(0, -1000f, 0);
            }
            _entities.Clear();
        }

        public static void FindEntitiesWithinSphere(Vector3 position, float radius, List<EntityController> results)
        {
            int collidersAmount = Physics.OverlapSphereNonAlloc(position, radius, _colliderCache, Layers.Entity.Mask);

            // The caller owns results; it is cleared and refilled on every call.
            results.Clear();

            for (int i = 0; i < collidersAmount; i++)
            {
                var collider = _colliderCache[i];
                // Entities are found through the rigidbody their collider is attached to;
                // colliders without one are skipped.
                if (collider.attachedRigidbody == null)
                    continue;

                EntityController controller = _colliderCache[i].attachedRigidbody.GetComponent<EntityController>();

                if (controller != null)
                {
                    results.Add(controller);
                }

            }
        }
    }
}
