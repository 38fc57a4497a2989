/*
 * Plays impact particles when the character stumbles or is killed. Initialize subscribes to the
 * Stumble component's OnStumble and OnKilled events, and both route into TriggerParticles with a
 * flag for which event fired. A config plays when its Matches test passes and its trigger flag
 * allows that event. OnDestroy unsubscribes through the stored CharacterInfo, so Initialize must
 * run first.
 */
using System;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
	public class CharacterImpactVFX : MonoBehaviour
	{
		[Serializable]
		private class ParticleConfig
		{
			public ParticleSystem Particles;

			public DeathCauseType DeathCauseType;

			public NORLAFEN.RunnerCore.Entities.EntityType[] Entities;

			public ImpactLocationType[] ImpactLocations;

			public bool TriggerOnStumble;

			public bool TriggerOnKill = true;

			/// <summary>
			/// A config matches when the cause type equals its DeathCauseType and the impact
			/// location is listed in ImpactLocations, where an empty list accepts any location. For
			/// entity causes only, the entity type must also be in Entities. For example, a Wall
			/// cause matches a Wall config with an empty location list whatever Entities holds.
			/// </summary>
			public bool Matches(DeathCause cause)
			{
				bool num = ImpactLocations.Length == 0 || ImpactLocations.ContainsElement(cause.ImpactLocation);
				return cause.Type == DeathCauseType && num && (cause.Type != NORLAFEN.Venus.DeathCauseType.Entity || Entities.ContainsElement(cause.EntityType));
			}
		}

		[SerializeField]
		private ParticleConfig[] _particles;

		private CharacterInfo _characterInfo;

		protected void OnDestroy()
		{
			_characterInfo.Stumble.OnKilled.RemoveListener(Character_OnKilled);
			_characterInfo.Stumble.OnStumble.RemoveListener(Character_OnStumble);
		}

		public void Initialize(CharacterInfo character)
		{
			_characterInfo = character;
			character.Stumble.OnKilled.AddListener(Character_OnKilled);
			character.Stumble.OnStumble.AddListener(Character_OnStumble);
		}

		private void Character_OnStumble(DeathCause cause)
		{
			TriggerParticles(cause, stumble: true, killed: false);
		}

		private void Character_OnKilled(DeathCause cause)
		{
			TriggerParticles(cause, stumble: false, killed: true);
		}

		private void TriggerParticles(DeathCause cause, bool stumble, bool killed)
		{
			ParticleConfig[] particles = _particles;
			foreach (ParticleConfig particleConfig in particles)
			{
				if (particleConfig.Matches(cause) && ((particleConfig.TriggerOnKill && killed) || (particleConfig.TriggerOnStumble && stumble)))
				{
					particleConfig.Particles.Play(withChildren: true);
				}
			}
		}
	}
}
