/*
 * Makes a spawned entity a one-shot colored power-up. When a character enters its trigger, the
 * character gets the configured power and an attempt to extend the hoop, both in this entity's
 * assigned color, and then the entity despawns. Collision detection and the optional model are
 * switched off on pickup and back on when the entity spawns again, so a reused entity can be
 * collected once per spawn.
 */
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// A Powerup that colors the character that touches it
    /// </summary>
    public class ColoredPowerupEntity : MonoBehaviour
    {
        [SerializeField] private CharacterTrigger _characterTrigger;
        
        [SerializeField] private PowerConfig _powerConfig;
        
        [SerializeField] private GameObject _modelRoot;

        private EntityController _entity;

        private ColoredEntity _coloring;

        void Awake()
        {
            // Awake needs an EntityController and a ColoredEntity on the same GameObject, and the
            // trigger must be set, because all three are used without null checks.
            _entity = this.GetComponent<EntityController>();
            _coloring = this.GetComponent<ColoredEntity>();
            _characterTrigger.OnCharacterEnter.AddListener(CharacterTrigger_OnCharacterEnter);
            _entity.OnSpawned.AddListener(Entity_OnSpawned);
        }

        private void CharacterTrigger_OnCharacterEnter(CharacterMotor motor)
        {
            // Switched off first, so further trigger entries before the despawn completes cannot
            // grant the power again.
            _characterTrigger.DetectCollisions = false;

            var info = motor.GetComponent<CharacterInfo>();

            info.AddPower(_powerConfig, _coloring.AssignedColor);
            info.Score.AttemptExtendHoopWithColor(_coloring.AssignedColor);

            _entity.Despawn();

            if (_modelRoot != null)
            {
                _modelRoot.SetActive(false);
            }
        }

        private void Entity_OnSpawned(EntityController entity)
        {
            if (_modelRoot != null)
            {
                _modelRoot.SetActive(true);
            }
            _characterTrigger.DetectCollisions = true;
        }
    }
}
