/*
 * Plays a colored particle burst when its entity despawns and holds a reference object on the
 * entity until the particles finish. The component is enabled only during playback, so Update
 * polls IsAlive only then. It is wired from the inspector or registered at runtime through
 * RegisterEntity.
 */
using NORLAFEN.RunnerCore.Entities;
using System;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class PowerupDespawnEffect : MonoBehaviour
	{
		[Serializable]
		private class ColorConfig
		{
			public ColorType Color;
			public Gradient StartColor;
		}

		[SerializeField] private EntityController _entity;
		[SerializeField] private ColoredEntity _coloring = null;
		[SerializeField] private ColorConfig[] _configs;
		[SerializeField] private ParticleSystem _particles = null;

		void Awake()
		{
			if(_entity != null)
			{
				RegisterEntity(_entity, _coloring);
			}

			this.enabled = false;
		}

		public void RegisterEntity(EntityController entity, ColoredEntity coloring)
		{
			_coloring = coloring;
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
			// An inactive effect skips playback and adds no reference.
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			// Paired with RemoveReferenceObject in Update once the particles have died.
			_entity.AddReferenceObject(this);

			if (_coloring != null)
			{
				foreach(ColorConfig config in _configs)
				{
					if(config.Color == _coloring.AssignedColor)
					{
						var main = _particles.main;
						main.startColor = config.StartColor;
						break;
					}
				}
			}
			_particles.Play(true);
			this.enabled = true;
		}

		void Update()
		{
			// IsAlive includes child systems by default.
			if(!_particles.IsAlive())
			{
				_entity.RemoveReferenceObject(this);
				this.enabled = false;
			}
		}
	}
}
