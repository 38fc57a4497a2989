/*
 * Raises pool preload amounts for the listed entity types and then starts the pool manager's
 * balancing pass.
 */
using UnityEngine;
using NORLAFEN.Components.Pooling;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Venus
{
	[CreateAssetMenu(menuName = "Venus/Entity Container")]
	public class EntityContainer : ScriptableObject
	{
		[SerializeField] EntityType[] _entityTypes;

		public void InitializeEntityPreloadAmounts(SpawnPool spawnPool)
		{
			// The budget is set before the loop, so it is already in place when BeginBalancing
			// runs at the end.
			PoolManager.BalancingBudgetMS = 50;
			foreach (var entityType in _entityTypes)
			{
				if (entityType.PreloadAmount > 0)
				{
					PrefabPool oldPool = spawnPool.GetPrefabPool(entityType.Prefab.transform);
					// Mathf.Max keeps the larger of the two amounts. For example, a pool already
					// at 10 stays at 10 when a type asks for 5.
					oldPool.preloadAmount = Mathf.Max(oldPool.preloadAmount, entityType.PreloadAmount);
				}
			}

			PoolManager.BeginBalancing();
		}
	}
}
