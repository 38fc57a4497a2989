/*
 * Pooled pickup that grants a configured power to the first character entering its trigger and
 * then despawns. Detection is turned back on each time the entity spawns again.
 */
using UnityEngine;
using NORLAFEN.Components.Pooling;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Powers;

namespace NORLAFEN.Venus
{
	public class PowerupEntity : MonoBehaviour
	{
		[SerializeField] CharacterTrigger _characterTrigger;
		[SerializeField] PowerConfig _powerConfig;
		EntityController _entity;
    
		private void Awake()
		{
			_entity = GetComponent<EntityController>();
			_characterTrigger.OnCharacterEnter.AddListener(CharacterTrigger_OnCharacterEnter);
			_entity.OnSpawned.AddListener(Entity_OnSpawned);
		}

		private void CharacterTrigger_OnCharacterEnter(CharacterMotor motor)
		{
			// Turning detection off first stops a second enter, before the despawn takes effect,
			// from granting the power twice.
			_characterTrigger.DetectCollisions = false;
            CharacterInfo motorInfo = motor.GetComponent<CharacterInfo>();
            // The power is granted with no color, unlike the hoops, which pass their own color.
            motorInfo.AddPower(_powerConfig, ColorType.None);
			_entity.Despawn();
		}

    
		private void Entity_OnSpawned(EntityController entity)
		{
			// Pooled reuse needs this reset, because the pickup path leaves detection off.
			_characterTrigger.DetectCollisions = true;
		}
	}
}
