/*
 * Declares a lookup that returns a GameObject for a given EntityType.
 */
using UnityEngine;
using NORLAFEN.RunnerCore.Entities;

namespace NORLAFEN.Venus
{
	public interface IEntityTypeObjectProvider
	{
		GameObject GetGameObjectForEntity(EntityType entity);
	}
}
