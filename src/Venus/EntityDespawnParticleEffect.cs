/*
 * Plays particles when the registered entity starts despawning and registers itself as a reference
 * object on the entity until the particles finish. RegisterEntity hooks the despawning and spawned
 * events. It is called from Awake for a serialized entity, or by
 * EntityDespawnParticleEffectController after that controller instantiates this effect. The
 * component stays disabled except while particles play; during that time Update polls IsAlive and
 * then releases the reference.
 */
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Plays ParticlesSystem when the entity despawns and doesn't allow the entity to despawn
    /// until the particle effect is finished
    /// </summary>
    public class EntityDespawnParticleEffect : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _particles;
        [SerializeField] private EntityController _entity;

        void Awake()
        {
            if (_entity != null)
            {
                RegisterEntity(_entity);
            }
            this.enabled = false;
        }

        /// <summary>
        /// Each call adds listeners without removing earlier ones. Registering an entity that Awake
        /// already registered makes the handlers run twice.
        /// </summary>
        public void RegisterEntity(EntityController entity)
        {
            _entity = entity;
            _entity.OnDespawning.AddListener(Entity_OnDespawning);
            _entity.OnSpawned.AddListener(Entity_OnSpawned);
        }

        private void Entity_OnSpawned(EntityController entity)
        {
            this.enabled = false;
        }

        private void Entity_OnDespawning(EntityController entity)
        {
            // An inactive object gets no Update calls, so the reference would never be released.
            // In that case the effect is skipped and no reference is added.
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            _entity.AddReferenceObject(this);
            _particles.Play(true);
            this.enabled = true;
        }

        private void Update()
        {
            if (!_particles.IsAlive())
            {
                _entity.RemoveReferenceObject(this);
                this.enabled = false;
            }
        }
    }
}
