/*
 * Tall pooled hoop with separate triggers for the opening and the borders. Entering the opening
 * grants a power in the hoop's color in any movement state. Touching a border slows the character,
 * plays the knockdown animation and makes it stumble. One shared flag lets only the first trigger
 * fired after each spawn take effect.
 */
using UnityEngine;
using NORLAFEN.Components.Pooling;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Powers;

namespace NORLAFEN.Venus
{
	[RequireComponent(typeof(EntityController))]
	[RequireComponent(typeof(ColoredEntity))]
	public class SoftTallHoopEntity : MonoBehaviour
	{
		[SerializeField] CharacterTrigger _hoopTrigger;
		[SerializeField] CharacterTrigger[] _borderTriggers;
		[SerializeField] PowerConfig _powerConfig;
		[SerializeField] float _speedReduction = .5f;

		EntityController _entity;
		ColoredEntity _coloring;
		Animation _animation;

		/// <summary>
		/// This flag is shared by the opening and every border, so whichever fires first decides
		/// the outcome until the next spawn.
		/// </summary>
		bool _isTriggered;
		private void Awake()
		{
			_coloring = GetComponent<ColoredEntity>();
			_entity = GetComponent<EntityController>();
			_animation = GetComponent<Animation>();
			_entity.OnSpawned.AddListener(Entity_OnSpawned);
			_hoopTrigger.OnCharacterEnter.AddListener(HoopTrigger_OnCharacterEnter);
			// All border triggers share one handler, so which border was hit makes no difference.
			foreach (CharacterTrigger borderTrigger in _borderTriggers)
			{
				borderTrigger.OnCharacterEnter.AddListener(BorderTrigger_OnCharacterEnter);
			}
		}

		private void Entity_OnSpawned(EntityController entity)
		{
			// Pooled reuse needs this reset. Otherwise a respawned hoop would ignore every
			// trigger.
			_isTriggered = false;
			_animation.Play("soft_hoop__idle");
		}


		private void HoopTrigger_OnCharacterEnter(CharacterMotor motor)
		{
			if (_isTriggered)
			{
				return;
			}

			_isTriggered = true;
			CharacterInfo motorInfo = motor.GetComponent<CharacterInfo>();
			// Unlike the short hoop, the power is granted without checking for the roll state.
			motorInfo.AddPower(_powerConfig, _coloring.AssignedColor);
		}


		private void BorderTrigger_OnCharacterEnter(CharacterMotor motor)
		{
			if (_isTriggered)
			{
				return;
			}

			_isTriggered = true;

			// Example with _speedReduction .5: forward 20 becomes 10. Upward speed is halved as
			// well, while downward speed is kept.
			motor.Velocity.z *= _speedReduction;
			if (motor.Velocity.y > 0)
			{
				motor.Velocity.y *= _speedReduction;
			}

			_animation.Play("soft_hoop__knockdown");
			CharacterInfo motorInfo = motor.GetComponent<CharacterInfo>();
			motorInfo.Stumble.Stumble(new DeathCause(
				DeathCauseType.Entity,
				_entity,
				ImpactLocationType.Frontal));
		}
	}
}
