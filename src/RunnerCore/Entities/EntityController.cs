/*
 * Tracks one pooled entity's type, position and spawn lifecycle, firing events at each step. The
 * manager calls Setup before Spawn. Spawn positions and orients the entity, marks it Spawned and
 * adds itself as a reference. Despawn marks it Despawning and drops that self-reference. It
 * becomes Despawned, firing OnDespawned, only when the reference list empties, so other objects
 * can keep it alive through AddReferenceObject. ForceDespawnNow empties the list at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.RunnerCore.Entities
{
    [Serializable]
    public class EntityEvent : UnityEvent<EntityController> { }

    public class EntityController : MonoBehaviour
    {
        private EntityManager _manager;
        /// <summary>
        /// Duplicates are allowed; each Add needs its own Remove before the entity can finish
        /// despawning.
        /// </summary>
        private List<UnityEngine.Object> _referencingObjects = new List<UnityEngine.Object>();

        private SpawnStateType _spawnState;

        [NonSerialized]
        public EntityEvent OnSpawning = new EntityEvent();
        [NonSerialized]
        public EntityEvent OnSpawned = new EntityEvent();
        [NonSerialized]
        public EntityEvent OnDespawning = new EntityEvent();
        [NonSerialized]
        public EntityEvent OnDespawned = new EntityEvent();

        [NonSerialized]
        public EntityEvent OnEntityTypeChanged = new EntityEvent();

        [SerializeField]
        private EntityType[] _validConversionTypes;

        private Transform _cachedTransform;
        /// <summary>
        /// Read without touching the transform; it stays accurate only while moves go through the
        /// WorldPosition setter.
        /// </summary>
        private Vector3 _cachedPosition = Vector3.zero;
        public EntityType EntityType { get; private set; }
        public SpawnStateType SpawnState { get { return _spawnState; } }
        public EntityManager Manager { get { return _manager; } }
        public Vector3 WorldPosition
        {
            get
            {
                return _cachedPosition;
            }

            set
            {
                _cachedTransform.position = value;
                _cachedPosition = value;
            }
        }

        public void Setup(EntityManager manager)
        {
            _spawnState = SpawnStateType.NotSpawned;
            _manager = manager;

            _cachedTransform = transform;
        }

        public void ConvertToType( EntityType newType )
        {
            // If the check fails, the type stays unchanged, no event fires and an error is logged.
            if(!_validConversionTypes.ContainsElement(newType))
            {
                Debug.LogError("Unable to convert into " + newType);
                return;
            }

            EntityType = newType;
            OnEntityTypeChanged.Invoke(this);
        }

        public void Spawn( EntityType type, Vector3 position )
        {
            EntityType = type;

            OnSpawning.Invoke(this);

            WorldPosition = position;
            // Faces the entity along world −z.
            _cachedTransform.rotation = Quaternion.LookRotation(Vector3.back, Vector3.up);
            _spawnState = SpawnStateType.Spawned;

            AddReferenceObject(this);

            OnSpawned.Invoke(this);
        }

        public void Despawn()
        {
            // Only a Spawned entity can start despawning; repeat calls are ignored.
            if (_spawnState != SpawnStateType.Spawned)
                return;

            _spawnState = SpawnStateType.Despawning;
            OnDespawning.Invoke(this);

            RemoveReferenceObject(this);
        }


        public void AddReferenceObject(UnityEngine.Object reference)
        {
            _referencingObjects.Add(reference);
        }

        public void RemoveReferenceObject(UnityEngine.Object reference)
        {
            _referencingObjects.Remove(reference);
            // Reaching zero fires even when the reference wasn't in the list, so a call on an
            // already empty list fires OnDespawned again.
            if (_referencingObjects.Count == 0)
            {
                _spawnState = SpawnStateType.Despawned;
                OnDespawned.Invoke(this);
            }
        }

        public void ForceDespawnNow()
        {
            Despawn();
            // Removes the last entry until none remain; OnDespawned fires when the final one goes.
            while (_referencingObjects.Count > 0)
            {
                RemoveReferenceObject(_referencingObjects[_referencingObjects.Count - 1]);
            }
        }

        /// <summary>
        /// NotSpawned after Setup, Spawned after Spawn, Despawning while references remain,
        /// Despawned once they are all released.
        /// </summary>
        public enum SpawnStateType
        {
            NotSpawned,
            Spawned,
            Despawning,
            Despawned
        }
    }
}
