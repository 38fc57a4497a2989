/*
 * A shared asset that pulls magnetized entities toward their targets. MagneticEntity.Magnetize
 * registers an entity here. UpdateMagneticEntities runs each frame with the character's speed: it
 * first drops entries that are no longer magnetized, then moves the rest. FindMagneticEntities
 * gathers nearby candidates by physics overlap so that a caller can magnetize them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NORLAFEN.Common;

namespace NORLAFEN.RunnerCore.Entities
{
    [CreateAssetMenu(menuName = "RunnerCore/Systems/MagnetSystem")]
    public class MagnetSystem : ScriptableObjectSystem
    {

        [SerializeField]
        private float _relativeSpeedBoost = 2.0f;

        [SerializeField]
        private float _minSpeed = 20.0f;

        private List<MagneticEntity> _entities;

        private new void OnEnable()
        {
            // The list starts empty each time the asset is enabled. AddMagneticEntity depends on
            // this having run.
            _entities = new List<MagneticEntity>();
        }

        public void AddMagneticEntity(MagneticEntity entity)
        {
            // Duplicates are ignored, so an entity that is magnetized again while still listed
            // moves only once per frame.
            if(_entities.Contains(entity))
            {
                return;
            }

            _entities.Add(entity);
        }

        public void UpdateMagneticEntities(float characterSpeed)
        {
            for (int i = 0; i < _entities.Count; ++i)
            {
                if (!_entities[i].IsMagnetized)
                {
                    _entities.RemoveUnorderedAt(i);
                    // Stepping back makes the loop revisit index i, which holds a different entry
                    // after the removal.
                    --i;
                }
            }

            // Speed is floored at _minSpeed, then scaled by the boost and the frame time. With a
            // character speed of 10 and the defaults, max(20, 10) * 2 = 40 units per second, or
            // 0.8 units in a 0.02 s frame.
            float absoluteSpeed = Mathf.Max(_minSpeed, Mathf.Abs(characterSpeed)) * _relativeSpeedBoost * Time.deltaTime;

            foreach(var entity in _entities)
            {
                entity.Entity.transform.position = Vector3.MoveTowards(entity.Entity.transform.position, entity.Target.position, absoluteSpeed);
            }
        }

        /// <summary>
        /// Holds at most 100 overlaps; colliders beyond that in the sphere are not reported.
        /// </summary>
        private Collider[] _colliderCache = new Collider[100];

        public void FindMagneticEntities(Vector3 position, float radius, List<MagneticEntity> results)
        {
            int hits = Physics.OverlapSphereNonAlloc(position, radius, _colliderCache, Layers.Entity.Mask);

            results.Clear();
            for (int i = 0; i < hits; ++i)
            {
                var collider = _colliderCache[i];
                // The MagneticEntity is looked up on the rigidbody's object, so colliders without
                // a rigidbody are skipped. A rigidbody with several hit colliders adds its entity
                // once per collider.
                if (collider.attachedRigidbody == null)
                {
                    continue;
                }

                var magneticEntity = _colliderCache[i].attachedRigidbody.GetComponent<MagneticEntity>();
                if (magneticEntity != null)
                {
                    results.Add(magneticEntity);
                }
            }
        }
    }
}
