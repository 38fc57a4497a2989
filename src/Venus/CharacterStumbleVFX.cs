/*
 * Drives the stumble particles. OnStumble plays the main system with its children, and OnKilled
 * stops it and clears the live particles. OnReset stretches each configured system's duration
 * and/or start lifetime to the Stumble component's StumbleDuration, so the effect lasts as long as
 * the stumble. Initialize subscribes to all three events, and OnDestroy removes them using the
 * stored CharacterInfo.
 */
using System;
using NORLAFEN.RunnerCore.Character;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class CharacterStumbleVFX : MonoBehaviour
	{
		[Serializable]
		private class ParticleConfig
		{
			public ParticleSystem Particles;

			public bool Lifetime = true;

			public bool Duration = true;
		}

		[SerializeField]
		private ParticleSystem _mainParticles;

		[SerializeField]
		private ParticleConfig[] _particles;

		private CharacterInfo _character;

		protected void OnDestroy()
		{
			_character.Stumble.OnStumble.RemoveListener(Character_OnStumble);
			_character.Stumble.OnKilled.RemoveListener(Character_OnKilled);
			_character.OnReset.RemoveListener(Character_OnReset);
		}

		public void Initialize(CharacterInfo character)
		{
			_character = character;
			character.Stumble.OnStumble.AddListener(Character_OnStumble);
			character.Stumble.OnKilled.AddListener(Character_OnKilled);
			character.OnReset.AddListener(Character_OnReset);
		}

		private void Character_OnReset()
		{
			ParticleConfig[] particles = _particles;
			foreach (ParticleConfig particleConfig in particles)
			{
				// Entries with no particle system are skipped. For the rest, the Duration and
				// Lifetime flags each decide on their own which value is overwritten.
				if (!(particleConfig.Particles == null))
				{
					ParticleSystem.MainModule main = particleConfig.Particles.main;
					if (particleConfig.Duration)
					{
						main.duration = _character.Stumble.StumbleDuration;
					}
					if (particleConfig.Lifetime)
					{
						main.startLifetime = _character.Stumble.StumbleDuration;
					}
				}
			}
		}

		private void Character_OnStumble(DeathCause cause)
		{
			_mainParticles.Play(withChildren: true);
		}

		private void Character_OnKilled(DeathCause cause)
		{
			_mainParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}
	}
}
