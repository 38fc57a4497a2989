/*
 * Exposes the color groups as a read-only ColorGroupType array.
 */
using UnityEngine;
using NORLAFEN.RunnerCore.Entities;

namespace NORLAFEN.Venus
{
	public interface ILevelColorGroupProvider
	{
		ColorGroupType[] ColorGroups { get; }
	}
}
