/*
 * Plays pickup particles when the character picks up an entity. Initialize subscribes to the
 * CharacterInfo's OnEntityPickedUp event. Each pickup is then checked against the configured
 * effects, and a matching effect's gradient is copied into the particle systems before they play.
 * OnDestroy reads the stored CharacterInfo to unsubscribe, so Initialize must have run first.
 */
using System;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
	public class CharacterEntityPickupFX : MonoBehaviour
	{
		[Serializable]
		public class EntityEffect
		{
			public ColorType Color;

			public NORLAFEN.RunnerCore.Entities.EntityType Entity;

			public Gradient colorOverLifetime;

			public bool starEmission;

			public bool MatchColor = true;
		}

		[SerializeField]
		private EntityEffect[] _effects;

		[SerializeField]
		private ParticleSystem _particles;

		[SerializeField]
		private ParticleSystem _particleStar;

		private CharacterInfo _characterInfo;

		protected void OnDestroy()
		{
			_characterInfo.OnEntityPickedUp.RemoveListener(Character_OnEntityPickedUp);
		}

		public void Initialize(CharacterInfo info)
		{
			_characterInfo = info;
			info.OnEntityPickedUp.AddListener(Character_OnEntityPickedUp);
		}

		private void Character_OnEntityPickedUp(UnityEventEntityPickedUp.EventArgs args)
		{
			EntityEffect[] effects = _effects;
			foreach (EntityEffect entityEffect in effects)
			{
				// Entity types are compared by name, not by reference, and the pickup color is
				// ignored when MatchColor is off. Every matching entry runs in array order, so a
				// later match overwrites the gradient set by an earlier one.
				if ((!entityEffect.MatchColor || entityEffect.Color == args.Color) && entityEffect.Entity.name == args.Entity.EntityType.name)
				{
					if (_particles != null)
					{
						// The module is a struct that writes through to its particle system, so
						// assigning its color changes _particles itself.
						ParticleSystem.ColorOverLifetimeModule colorOverLifetime = _particles.colorOverLifetime;
						colorOverLifetime.color = entityEffect.colorOverLifetime;
						_particles.Play();
					}
					if (_particleStar != null && entityEffect.starEmission)
					{
						ParticleSystem.ColorOverLifetimeModule starColorOverLifetime = _particleStar.colorOverLifetime;
						starColorOverLifetime.color = entityEffect.colorOverLifetime;
						ParticleSystem.EmissionModule emission = _particleStar.emission;
						emission.enabled = entityEffect.starEmission;
						_particleStar.Play(withChildren: true);
					}
				}
			}
		}
	}
}
