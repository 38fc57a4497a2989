using UnityEngine;
using NORLAFEN.RunnerCore.Tracks;
using NORLAFEN.RunnerCore.Entities;

namespace NORLAFEN.Venus
{
	public interface ILevelColorGroupProvider
	{
		ColorGroupType[] ColorGroups { get; }
	}
}
