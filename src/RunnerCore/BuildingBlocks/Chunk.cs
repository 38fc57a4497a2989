/*
 * A chunk is a piece of track made of child blocks, boundary slots, randomizers and asset placers.
 * Awake initializes the block renderer and each block, measures depth, and adds an invisible
 * collider per boundary slot. It also groups slots into streaks when none were stored. Spawn
 * activates the chunk and its blocks, applies each randomizer with the shared random source, then
 * raises OnSpawned. Mirroring negates the x offsets of the exit anchor, slots and streaks, and
 * swaps slot and streak sides.
 */
using NORLAFEN.Components.Utilities.Attributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	[System.Serializable]
	public class ChunkEvent : UnityEvent<Chunk>
	{
	}

	[System.Serializable]
	public class ChunkBoundarySlot
	{
		public enum SideType { Left, Right }
		public enum KindType
		{
			Flat,
			Ramp,
			Hidden
		}
		
		public SideType Side;
		public Vector3i Offset;

		public override bool Equals(object obj) => Equals(obj as ChunkBoundarySlot);
		public bool Equals(ChunkBoundarySlot other) =>
			other != null && Side == other.Side && Offset == other.Offset;

		public override int GetHashCode() => base.GetHashCode();
	}

	[System.Serializable]
	public class BoundarySlotStreak
	{
		public ChunkBoundarySlot.SideType Side;
		public Vector3i StartOffset;
		/// <summary>
		/// Count of consecutive slots on one side that share the same x and y, beginning at
		/// StartOffset.
		/// </summary>
		public int Length;

		public override bool Equals(object obj) => Equals(obj as BoundarySlotStreak);
		public bool Equals(BoundarySlotStreak other) =>
			other != null && Side == other.Side && StartOffset == other.StartOffset && Length == other.Length;

		public override int GetHashCode() => base.GetHashCode();
	}

	[RequireComponent(typeof(ChunkBlockRenderer))]
	public class Chunk : MonoBehaviour, IMirrorableCallback
	{
		[System.Serializable]
		public class ChunkInfo
		{
			public Vector3i ExitAnchorOffset;
			public ChunkBoundarySlot[] BoundarySlots;
			public bool SpawnBoundaryAssets = true;
			public List<BoundarySlotStreak> BoundaryStreaks = new List<BoundarySlotStreak>();
		}

		[SerializeField] private ChunkInfo _info;
		
		[SerializeField] private ChunkBlockRenderer _chunkBlockRenderer;
		
		public ChunkEvent OnSpawned;
		public ChunkEvent OnDespawned;
		public ChunkEvent OnLogicSpawned;
		public ChunkEvent OnGraphicsSpawned;
		
		private ChunkRandomizer[] _randomizers;
		private Block[] _blocks;
		private ChunkAssetPlacer[] _assetPlacers;
		/// <summary>
		/// Largest world z reached by any block's far face, measured once in Awake from world
		/// positions; it starts at 0, so it is never negative.
		/// </summary>
		private float _chunkDepth;

		public ChunkBlockRenderer ChunkBlockRenderer => _chunkBlockRenderer;
		

		private void Awake()
		{
			_chunkBlockRenderer.Initialize(this);
			
			// Inactive children are included, so blocks that are currently switched off are still
			// initialized and later reactivated by Spawn.
			_blocks = GetComponentsInChildren<Block>(true);
			foreach (var block in _blocks)
			{
				block.Initialize(this);
				_chunkDepth = Mathf.Max(block.transform.position.z + block.CellSize.z * WorldConstants.CellSpanInWorld.z, _chunkDepth);
			}
			
			// These colliders are created after the block scan, so they are not in _blocks and
			// Spawn/Despawn never toggle them; each has a fixed depth of 4 cells.
			foreach (var bs in _info.BoundarySlots)
			{
				Block.MakeInvisibleBoundaryCollider(this, bs.Offset, 4, bs.Side);
			}

			// Streaks are normally stored with the chunk; otherwise they are computed here once
			// per chunk instance.
			if (_info.BoundaryStreaks == null || _info.BoundaryStreaks.Count == 0)
			{
				Debug.LogWarning("The boundary slot streaks for " + gameObject.name + " is empty. Computing them at runtime !!");
				ComputeBoundaryStreaksInternal();
			}
			
			// Inactive children are included, so randomizers on deactivated objects are still
			// applied on Spawn.
			_randomizers = GetComponentsInChildren<ChunkRandomizer>(true);
			_assetPlacers = GetComponentsInChildren<ChunkAssetPlacer>(true);
		}
		
		public ChunkInfo Info { get => _info; set => _info = value; }
		public float Depth => _chunkDepth;

		public Vector3 ExitAnchorWorldPosition => transform.position + WorldConstants.WorldFromCellPosition(_info.ExitAnchorOffset);
		public Block[] Blocks => _blocks;
		public ChunkAssetPlacer[] AssetPlacers => _assetPlacers;

		public RunnerCoreThemeAdapter Theme { get; set; }

		/// <summary>
		/// Blocks are reactivated before the randomizers run, so a randomizer can still switch its
		/// object off. The random source is consumed in the order found in Awake, so reordering
		/// children changes the results.
		/// </summary>
		public void Spawn(NorlafenRandom random)
		{
			gameObject.SetActive(true);

			foreach (var block in Blocks)
				block.Spawn();
			
			foreach (var randomizer in _randomizers)
				randomizer.ApplyRandomizer(random);

			OnSpawned.Invoke(this);
		}

		public void Despawn()
		{
			// Listeners run while the chunk is still active and in place; afterwards it is parked
			// at (0, −1000, 0).
			OnDespawned.Invoke(this);
			gameObject.SetActive(false);
			transform.position = new Vector3(0,-1000,0);
		}

		/// <summary>
		/// Walks slots in stored order, keeping a running list per side. A slot whose x,y differs
		/// from the last one on its side closes that side's streak (length = list count, start =
		/// first offset) and begins a new list. For example, left slots (0,0,0), (0,0,4), (2,0,8)
		/// give length 2 from (0,0,0), then length 1 from (2,0,8).
		/// </summary>
		private void ComputeBoundaryStreaksInternal()
		{
			_info.BoundaryStreaks = new List<BoundarySlotStreak>();
			
			var leftSlots = new List<ChunkBoundarySlot>();
			var rightSlots = new List<ChunkBoundarySlot>();
			List<ChunkBoundarySlot> currentlyTreatedList = null;
			
			foreach (var bs in _info.BoundarySlots)
			{
				if (bs.Side == ChunkBoundarySlot.SideType.Left)
				{
					currentlyTreatedList = leftSlots;
				}
				else
				{
					currentlyTreatedList = rightSlots;
				}
				
				if (currentlyTreatedList.Count == 0)
				{
					currentlyTreatedList.Add(bs);
				}
				else
				{
					ChunkBoundarySlot other = currentlyTreatedList[currentlyTreatedList.Count - 1];
					Vector2Int xy = new Vector2Int(bs.Offset.x, bs.Offset.y);
					Vector2Int othXy = new Vector2Int(other.Offset.x, other.Offset.y);

					// Only x and y are compared, so slots that differ only in z join the same
					// streak.
					if (xy != othXy)
					{
						var s = new BoundarySlotStreak();
						s.Side = bs.Side;
						if (bs.Side == ChunkBoundarySlot.SideType.Left)
						{
							s.Length = leftSlots.Count;
							s.StartOffset = leftSlots[0].Offset;
							leftSlots = new List<ChunkBoundarySlot>();
							leftSlots.Add(bs);
						}
						else
						{
							s.Length = rightSlots.Count;
							s.StartOffset = rightSlots[0].Offset;
							rightSlots = new List<ChunkBoundarySlot>();
							rightSlots.Add(bs);
						}
						_info.BoundaryStreaks.Add(s);
					}
					else
					{
						currentlyTreatedList.Add(bs);
					}
				}
			}

			// Add the last collected streaks
			if (leftSlots.Count > 0)
				_info.BoundaryStreaks.Add(new BoundarySlotStreak { Side = ChunkBoundarySlot.SideType.Left, Length = leftSlots.Count, StartOffset = leftSlots[0].Offset });
			if (rightSlots.Count > 0)
				_info.BoundaryStreaks.Add(new BoundarySlotStreak { Side = ChunkBoundarySlot.SideType.Right, Length = rightSlots.Count, StartOffset = rightSlots[0].Offset });
		}

		/// <summary>
		/// Negates x on the exit anchor, on each slot and on each streak start, and flips sides
		/// with (side + 1) % 2, so Left (0) becomes Right (1) and back. Mirroring twice restores
		/// the original data.
		/// </summary>
		void IMirrorableCallback.MirrorCallback()
		{
			Vector3i exitOffset = _info.ExitAnchorOffset;
			exitOffset.x = -exitOffset.x;
			_info.ExitAnchorOffset = exitOffset;

			foreach (var bs in _info.BoundarySlots)
			{
				Vector3i offset = bs.Offset;
				offset.x = -offset.x;
				bs.Offset = offset;
				int side = ((int)bs.Side) + 1;
				side %= 2;
				bs.Side = (ChunkBoundarySlot.SideType)side;
			}

			foreach (var s in _info.BoundaryStreaks)
			{
				Vector3i offset = s.StartOffset;
				offset.x = -offset.x;
				s.StartOffset = offset;
				int side = ((int)s.Side) + 1;
				side %= 2;
				s.Side = (ChunkBoundarySlot.SideType)side;
			}
		}
	}
}
