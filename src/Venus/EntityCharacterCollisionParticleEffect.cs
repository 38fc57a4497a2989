/*
 * Plays a particle effect when a character touches the entity. While the particles live, the
 * component stays registered as a reference object on the entity. On a touch it registers, plays
 * the particles and enables itself so Update polls IsAlive every frame. Once the particles have
 * died it removes the reference and disables itself.
 */
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Plays Particle Effect when collided with and holds the parent despawn until
    /// the effect has ended
    /// </summary>
    public class EntityCharacterCollisionParticleEffect : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _particles;
        [SerializeField] private EntityController _entity;
        [SerializeField] private CharacterTrigger _trigger;

        private void Awake()
        {
            if (_trigger != null)
            {
                _trigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
            }
            // _entity is required, while the trigger is optional.
            _entity.OnSpawned.AddListener(Entity_OnSpawned);
            // Kept disabled until a touch, so Update runs only while an effect is playing.
            this.enabled = false;
        }

        private void Entity_OnSpawned(EntityController entity)
        {
            this.enabled = false;
        }

        public void Trigger_OnCharacterEnter(CharacterMotor motor)
        {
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
