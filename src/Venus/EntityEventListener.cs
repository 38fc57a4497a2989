/*
 * Re-raises an entity's spawned, despawning and despawned events through this component's own
 * UnityEvents, so objects elsewhere can react to them, and forwards them only while this component
 * is enabled. Enabling it on a spawned entity fires OnSpawned at once, and disabling it on a
 * despawned entity fires OnDespawned, so listeners match the entity's current state.
 */
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Can be used to share an entity across multiple GameObjects.
    /// </summary>
    public class EntityEventListener : MonoBehaviour
    {
        [SerializeField] private EntityController _entity;
        public EntityEvent OnSpawned;
        public EntityEvent OnDespawned;
        public EntityEvent OnDespawning;

        void OnEnable()
        {
            if (_entity == null)
            {
                return;
            }
            // Each Invoke method group yields a delegate with the same target and method, so the
            // matching RemoveListener calls in OnDisable find and detach it.
            _entity.OnSpawned.AddListener(OnSpawned.Invoke);
            _entity.OnDespawning.AddListener(OnDespawning.Invoke);
            _entity.OnDespawned.AddListener(OnDespawned.Invoke);

            if (_entity.SpawnState == EntityController.SpawnStateType.Spawned)
            {
                OnSpawned.Invoke(_entity);
            }
        }

        void OnDisable()
        {
            if (_entity == null)
            {
                return;
            }

            _entity.OnSpawned.RemoveListener(OnSpawned.Invoke);
            _entity.OnDespawning.RemoveListener(OnDespawning.Invoke);
            _entity.OnDespawned.RemoveListener(OnDespawned.Invoke);

            if (_entity.SpawnState == EntityController.SpawnStateType.Despawned)
            {
                OnDespawned.Invoke(_entity);
            }
        }
    }
}
