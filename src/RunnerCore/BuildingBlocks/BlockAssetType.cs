/*
 * Themed asset type for blocks, adding a cell size, a collider type and a block config.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	[CreateAssetMenu(menuName = "ThemedPrefabs/RunnerCore/New BlockAssetType")]
	public class BlockAssetType: ThemedAssetType
	{
		public Vector3i Size;
		public BlockColliderType ColliderType;
		public BlockConfig Config;
	}
}
