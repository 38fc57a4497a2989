/*
 * Serializable UnityEvent carrying a Block, so block listeners can be wired in the inspector.
 */
using UnityEngine.Events;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	[System.Serializable]
	public class BlockEvent : UnityEvent<Block> { }
}
