/*
 * Turns local spawn positions into pooled entities whenever the parent chunk spawns. Awake gathers
 * sibling spawn-config hooks and subscribes to the chunk's spawn event. On that event, the virtual
 * SpawnConfigEnumerator yields positions. Each position is filtered by the level's probability
 * overrides and may be swapped by a replacement. It is then added through the entity manager with
 * a callback that colors the entity and runs the hooks around Spawn. Subclasses override the
 * enumerator, which also drives the preview and the gizmos.
 */
using UnityEngine;
using System.Collections;
using NORLAFEN.Components.Pooling;
using NORLAFEN.RunnerCore.Entities;
using System.Collections.Generic;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.BuildingBlocks;

namespace NORLAFEN.Venus
{
	public class EntitySpawnerBase : MonoBehaviour, ILevelColorGroupProvider, IPreviewable, IMirrorableCallback, IColorGroupRandomizable
	{
		public enum LeadInPosition
		{
			None,
			Left,
			Right
		}

		protected struct SpawnConfig
		{
			public EntityType Entity;
			public Vector3 LocalPosition;
		}

		[SerializeField] ColorGroupType _colorGroup = ColorGroupType.A;
		[SerializeField] EntityType _entityType;
		[SerializeField] LeadInPosition _leadInEntity;
		[SerializeField] EntityType _leadInEntityTypeOverride;
        
		VenusChunk _chunk;
		EntitySpawnConfigBase[] _spawnConfigs;

		public ColorGroupType ColorGroup { get { return _colorGroup; } }
		public EntityType EntityType { get { return _entityType; } }

		protected virtual void Awake()
		{
			_spawnConfigs = GetComponents<EntitySpawnConfigBase>();
			_chunk = GetComponentInParent<VenusChunk>();
			// A VenusChunk must exist on this object or a parent, or this line throws. The
			// listener is added once per Awake and is never removed here.
			_chunk.Chunk.OnSpawned.AddListener(Chunk_OnSpawned);

			foreach (EntitySpawnConfigBase s in _spawnConfigs)
			{
				s.OnAwake(_chunk.Chunk);
			}
		}

		private void Chunk_OnSpawned(Chunk chunk)
		{
            WorldContext context = _chunk.Context;
			// An inactive spawner yields nothing, even though its chunk spawned.
			if (!gameObject.activeInHierarchy)
			{
				return;
			}

			LevelConfig.EntityProbability[] probabilityOverrides = context.LevelConfig.EntityProbabilityOverrides;
			LevelConfig.EntityReplacement[] replacements = context.LevelConfig.EntityReplacements;

			foreach (SpawnConfig spawnConfig in SpawnConfigEnumerator())
			{
				bool shouldSpawn = true;
				// There is no break. Each matching override draws from LevelRandom, and any single
				// draw above its Probability drops the entity. Two matching entries therefore both
				// have to pass.
				foreach (LevelConfig.EntityProbability probabilityOverride in probabilityOverrides)
				{
					if (probabilityOverride.Type == spawnConfig.Entity &&
					    context.LevelRandom.Value() > probabilityOverride.Probability)
					{
						shouldSpawn = false;
					}
				}
				
				if (!shouldSpawn)
				{
					continue;
				}
				 
				EntityController prefabToSpawn = spawnConfig.Entity.Prefab;
				ColorType replacementColor = ColorType.None;
				// Every matching replacement draws, and a later success overwrites an earlier one,
				// so the last passing entry decides the prefab and the color.
				foreach (LevelConfig.EntityReplacement replacement in replacements)
				{
					if (replacement.From == spawnConfig.Entity &&
					    replacement.To != null &&
					    context.LevelRandom.Value() <= replacement.Probability)
					{
						replacementColor = replacement.ToColor;
						prefabToSpawn = replacement.To.Prefab;
					}
				}

				// The entity is placed at the spawner position plus the local offset and is turned
				// 180 degrees around up. The callback receives the pooled entity.
				context.EntityManager.AddEntity(prefabToSpawn,
					transform.position + spawnConfig.LocalPosition,
					Quaternion.AngleAxis(180, Vector3.up),
					(entity) =>
					{
						ColoredEntity coloredEntity = entity.GetComponent<ColoredEntity>();
						if (coloredEntity != null)
						{
							// None means no replacement color, so the color comes from this
							// spawner's group through the ColorGroupManager.
							if (replacementColor != ColorType.None)
							{
								coloredEntity.AssignedColor = replacementColor;
							}
							else
							{
								ColorType colorType = context.ColorGroupManager.GetColor(_colorGroup);
								coloredEntity.AssignedColor = colorType;
	                        }
                        }

						foreach (EntitySpawnConfigBase s in _spawnConfigs)
						{
							s.PreSpawnApply(entity);
						}

						// Spawn receives the configured entity type, even when a replacement has
						// swapped the prefab.
						entity.Spawn(spawnConfig.Entity, transform.position + spawnConfig.LocalPosition);

						foreach (EntitySpawnConfigBase s in _spawnConfigs)
						{
							s.PostSpawnApply(entity);
						}
					});
			}
        }

		/// <summary>
		/// By default this yields the optional lead-in and then a single entity at the spawner's
		/// origin.
		/// </summary>
		protected virtual IEnumerable<SpawnConfig> SpawnConfigEnumerator()
		{
			if (_entityType == null)
			{
				yield break;
			}

			var leadInConfig = SpawnLeadInEntity();
			if (leadInConfig != null)
			{
				yield return leadInConfig.Value;
			}

			yield return new SpawnConfig()
			{
				LocalPosition = Vector3.zero,
				Entity = _entityType
			};
		}

		protected SpawnConfig? SpawnLeadInEntity(float anchorOffsetZ = 0)
		{
			// This returns null when the side is None or when both candidate types are null. The
			// override type wins over the main type.
			if (_leadInEntity != LeadInPosition.None && (_entityType != null || _leadInEntityTypeOverride != null))
			{
				// spawn lead in entity
				EntityType leadInEntityType = _leadInEntityTypeOverride ?? _entityType;
				// Example: Left gives x = -1 * .5 * 3 = -1.5 and z = -1.5 + anchorOffsetZ. Right
				// gives x = +1.5.
				int mul = (_leadInEntity == LeadInPosition.Left ? -1 : 1);
				return new SpawnConfig()
				{
					LocalPosition = new Vector3(mul * .5f * 3f, 0, -1.5f + anchorOffsetZ),
					Entity = leadInEntityType
				};
			}
			return null;
		}
		
		 /// <summary>
		 /// The array is created lazily with one element. SetRandomizedColorGroup writes into that
		 /// same array, so anyone holding it sees the new group.
		 /// </summary>
		 ColorGroupType[] _cachedColorGroups;
        public ColorGroupType[] ColorGroups
        {
            get 
            { 
                if(_cachedColorGroups == null)
				{
					_cachedColorGroups = new[] { _colorGroup };
				}
				return _cachedColorGroups;
			}
        } 

		void IColorGroupRandomizable.SetRandomizedColorGroup(ColorGroupType type)
		{
            _colorGroup = type;
            // The getter creates the array if needed, so index 0 always exists.
            ColorGroups[0] = type;
		}

		/// <summary>
		/// Swaps Left and Right and leaves None unchanged.
		/// </summary>
		public virtual void MirrorCallback()
		{
			if (_leadInEntity == LeadInPosition.Left)
			{
				_leadInEntity = LeadInPosition.Right;
			}
			else if (_leadInEntity == LeadInPosition.Right)
			{
				_leadInEntity = LeadInPosition.Left;
			}
		}

		void IPreviewable.DrawPreview(PreviewDrawProperties properties)
		{
			foreach (SpawnConfig config in SpawnConfigEnumerator())
			{
				// Configs whose prefab is null are skipped. The rest are rendered at their local
				// offsets relative to this transform, using this spawner's color group.
				if (config.Entity.Prefab == null)
				{
					continue;
				}

				GameObject prefabGameObject = config.Entity.Prefab.gameObject;
				ColoredEntityUtils.RenderPrefabColoredGameObject(
					_entityType,
					properties.Camera,
					prefabGameObject,
					transform,
					config.LocalPosition,
					_colorGroup);
			}
		}

		Bounds IPreviewable.WorldBounds
		{
			get { return new Bounds(transform.position, Vector3.one); }
		}

		protected virtual void OnDrawGizmos()
		{
			foreach (SpawnConfig config in SpawnConfigEnumerator())
			{
				// The box is centred one unit (2 * .5) above the spawn point and is sized at 60%
				// of a cell.
				Bounds b = new Bounds(transform.position + config.LocalPosition + Vector3.up * 2f * .5f, WorldConstants.CellSize * .6f);
				// The colour's alpha is zero, so the cube is drawn fully transparent.
				Gizmos.color = new Color(0, 0, 0, 0);
				Gizmos.DrawCube(b.center, b.size);
			}
		}

		protected virtual void OnDrawGizmosSelected()
		{
			Gizmos.color = new Color(1, 0, 1, 1);
			foreach (SpawnConfig config in SpawnConfigEnumerator())
			{
				// When selected, each spawn point gets a wire sphere of radius 1.
				Gizmos.DrawWireSphere(transform.position + config.LocalPosition, 1f);
			}
		}

		GameObject IPreviewable.gameObject
		{
			get
			{
				return this.gameObject;
			}
		}
	}
}
