/*
 * Keeps a set of target GameObjects active only while an entity is spawned. It subscribes to the
 * entity's spawned and despawning events while this component is enabled. Enabling it on an entity
 * that is already spawned turns the targets on at once, so they catch up on events missed while
 * the component was disabled.
 */
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Activates and de-activates a list of target game object when the entity is
    /// spawned and despawned
    /// </summary>
    public class EntityActivateGameObjectsWhileSpawned : MonoBehaviour
    {
        [SerializeField] private EntityController _entity;
        [SerializeField] private GameObject[] _targets;

        void OnEnable()
        {
            if (_entity == null)
            {
                return;
            }
            _entity.OnSpawned.AddListener(Entity_OnSpawned);
            _entity.OnDespawning.AddListener(Entity_OnDespawning);

            // Only the spawned state triggers this catch-up; in any other state the targets keep
            // whatever state they had.
            if (_entity.SpawnState == EntityController.SpawnStateType.Spawned)
            {
                Entity_OnSpawned(_entity);
            }
        }

        void OnDisable()
        {
            if (_entity == null)
            {
                return;
            }

            _entity.OnSpawned.RemoveListener(Entity_OnSpawned);
            _entity.OnDespawning.RemoveListener(Entity_OnDespawning);

            // On disable, the targets are turned off only if the entity has fully despawned;
            // otherwise they stay as they are.
            if (_entity.SpawnState == EntityController.SpawnStateType.Despawned)
            {
                Entity_OnDespawning(_entity);
            }
        }

        private void Entity_OnSpawned(EntityController entity)
        {
            foreach(var target in _targets)
            {
                // Each target is activated without a null check, so _targets must not contain
                // empty entries.
                target.SetActive(true);
            }
        }

        private void Entity_OnDespawning(EntityController entity)
        {
            foreach (var target in _targets)
            {
                target.SetActive(false);
            }
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. This fills in the
        /// entity from the same GameObject when none is set.
        /// </summary>
        private void Reset()
        {
            if (_entity == null)
            {
                _entity = GetComponent<EntityController>();
            }
        }
    }
}
