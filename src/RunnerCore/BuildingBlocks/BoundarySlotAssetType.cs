/*
 * Themed asset type for boundary slots, carrying its side and a cell depth that defaults to 8.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	[CreateAssetMenu(menuName = "ThemedPrefabs/RunnerCore/BoundarySlotType")]
	public class BoundarySlotAssetType: ThemedAssetType
	{
		public ChunkBoundarySlot.SideType Side;
		public int CellDepth = 8;
	}
}
