/*
 * A value describing what stumbled or killed the character: its category, where it hit, and the
 * entity type or block involved. FromCollisionEventData classifies a motor collision. A block
 * gives Wall, otherwise a rigidbody carrying an EntityController gives Entity, and anything else
 * falls back to Unknown.
 */
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.BuildingBlocks;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public struct DeathCause
	{
		public DeathCauseType Type;

		public ImpactLocationType ImpactLocation;

		public NORLAFEN.RunnerCore.Entities.EntityType EntityType;

		public NORLAFEN.RunnerCore.BuildingBlocks.Block Block;

		/// <summary>
		/// Only the entity's EntityType is kept, and a null entity leaves it null. The impact
		/// location defaults to Frontal.
		/// </summary>
		public DeathCause(DeathCauseType type, EntityController entity, ImpactLocationType impactLocation = ImpactLocationType.Frontal, NORLAFEN.RunnerCore.BuildingBlocks.Block block = null)
		{
			Type = type;
			EntityType = ((!(entity == null)) ? entity.EntityType : null);
			ImpactLocation = impactLocation;
			Block = block;
		}

		public static DeathCause FromCollisionEventData(CharacterMotorEvents.CollisionEventData eventData)
		{
			if (eventData.Block != null)
			{
				return new DeathCause(DeathCauseType.Wall, null, eventData.ImpactLocation, eventData.Block);
			}
			if (eventData.Rigidbody != null)
			{
				EntityController component = eventData.Rigidbody.GetComponent<EntityController>();
				if (component != null)
				{
					return new DeathCause(DeathCauseType.Entity, component, eventData.ImpactLocation, null);
				}
			}
			return new DeathCause(DeathCauseType.Unknown, null, eventData.ImpactLocation);
		}

		public override string ToString()
		{
			if (Type == DeathCauseType.Entity)
			{
				// Entity causes print the entity type's name, or NULL when none was recorded;
				// other causes print only the type.
				return $"[DeathCause: Entity ({((!(EntityType != null)) ? "NULL" : EntityType.name)})]";
			}
			return "[DeathCause: " + Type + "]";
		}
	}
}
