/*
 * A grid-sized piece of a chunk; its cell size and optional config drive the collider that
 * Initialize builds as a child BlockCollider. Without a config the collider type falls back to Box
 * and the flags fall back to false. Chunk calls Initialize for authored blocks.
 * MakeInvisibleBoundaryCollider builds extra blocks that also override revive placement. Spawn and
 * Despawn toggle activity, mirroring swaps the boundary side, and the preview members draw the
 * themed asset variant.
 */
using NORLAFEN.Components.Utilities.Attributes;
using NORLAFEN.RunnerCore.Character;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class Block : MonoBehaviour, ICellMirrorable, IPreviewable, IMirrorableCallback
	{
		[SerializeField] private Vector3i _size;
		[Tooltip("Selects the prefab variant from Theme. Negative values will select random.")]
		[SerializeField] private int _visualVariant;
		
		[NORLAFEN.Common.EmbedEditor]
		[SerializeField] private BlockConfig _config;
		[InspectorReadOnly][SerializeField] private BlockAssetType _assetType;
		
		private Chunk _parent;
		private bool _hasRevivePlacementOverride;
		private ChunkBoundarySlot.SideType _side;

		public BlockAssetType AssetType => _assetType;
		public BlockColliderType ColliderType => _config != null ? _config.ColliderType : BlockColliderType.Box;
		public bool GenerateThinCollider => _config != null && _config.GenerateThinCollider;
		public Vector3i CellSize => _size;
		public Chunk Parent => _parent;
		public bool UseBlockModel => _config != null && _config.UseBlockModel;
		public bool IsClimbable => _config != null && _config.IsClimbable;
		public BlockConfig Config
		{
			get => _config;
			set => _config = value;
		}
		public int VisualVariant => _visualVariant;
		
		public void Initialize(Chunk parent)
		{
			_parent = parent;

			var go = new GameObject();
			var collider = go.AddComponent<BlockCollider>();
			collider.Initialize(this);
		}

		/// <summary>
		/// _size is set before Initialize because the BlockCollider reads CellSize there. With no
		/// config, this is a full box of 6 by 30 cells at the given depth. The offset drops 10
		/// cells and, on the left, moves 5 cells further left, so a left offset (2,0,4) becomes
		/// (-3,-10,4).
		/// </summary>
		public static Block MakeInvisibleBoundaryCollider(Chunk parent, Vector3i offset, int depth, ChunkBoundarySlot.SideType side)
		{
			var go = new GameObject("BoundaryBlock");
			var block = go.AddComponent<Block>();
			block._size = new Vector3i(6, 30, depth);
			block.transform.SetParent(parent.transform, false);
			block.Initialize(parent);
			block._hasRevivePlacementOverride = true;
			offset.y -= 10;
			if (side == ChunkBoundarySlot.SideType.Left)
				offset.x -= 5;
			block.transform.localPosition = WorldConstants.WorldFromCellPosition(offset);
			block._side = side;
			return block;
		}

		/// <summary>
		/// Only boundary blocks change the position, and only its x. A left boundary uses its world
		/// x plus its cell width, so a width of 6 gives blockX + 6 × CellSpanInWorld.x. A right
		/// boundary uses blockX − 1 × CellSpanInWorld.x.
		/// </summary>
		public Vector3 GetRevivePosition(Vector3 position)
		{
			if (_hasRevivePlacementOverride)
			{
				int offsetX = 0;
				
				if (_side == ChunkBoundarySlot.SideType.Left)
				{
					offsetX += _size.x;
				}
				else
				{
					offsetX -= 1;
				}

				position.x = transform.position.x + offsetX * WorldConstants.CellSpanInWorld.x;
			}
			return position;
		}

		public void Spawn()
		{
			gameObject.SetActive(true);
		}

		public void Despawn()
		{
			gameObject.SetActive(false);
		}

		#region ICellMirrorable / IMirrorableCallback
		/// <summary>
		/// Cell width used for mirroring. MirrorCallback then flips _side, so GetRevivePosition
		/// uses the other side's offset after a mirror.
		/// </summary>
		int ICellMirrorable.MirrorCellWidth => _size.x;

		void IMirrorableCallback.MirrorCallback()
		{
			if (_side == ChunkBoundarySlot.SideType.Left)
				_side = ChunkBoundarySlot.SideType.Right;
			else
				_side = ChunkBoundarySlot.SideType.Left;
		}
		#endregion

		private void Reset()
		{
			_size = new Vector3i(3, 18, 4);
		}
		private void OnDrawGizmos()
		{
			Bounds b = WorldConstants.GetBlockWorldBounds(transform.position, CellSize);

			Gizmos.color = new Color(0f, 0f, 0f, 0f);
			Gizmos.DrawCube(b.center, b.size);

			Gizmos.color = new Color(1f, 1f, 0f, 1f);
			Gizmos.DrawWireCube(b.center, b.size);
		}

		private void OnDrawGizmosSelected()
		{
			Bounds b = WorldConstants.GetBlockWorldBounds(transform.position, CellSize);
			Gizmos.color = new Color(1f, 0f, 1f, 1f);
			Gizmos.DrawWireCube(b.center, b.size);

			if (RunnerCoreManager.IsInstantiated())
			{
				var jump = new JumpUtils.JumpCurve
				{
					Height = 3,
					Gravity = -40,
					EndOffsetY = -4
				};

				Gizmos.color = Color.white;

				// The origin is lifted by 2 × cell height and pushed forward by 3 × cell depth.
				// The same fixed jump curve is then drawn at the manager's minimum and maximum
				// speeds; this is skipped when no manager exists.
				Vector3 xunit = 2 * CellSize.y * Vector3.up;
				Vector3 zunit = 3 * CellSize.z * Vector3.forward;
				Vector3 origin = transform.position + xunit + zunit;
				RunnerCoreManager inst = RunnerCoreManager.Instance;
				jump.DrawGizmo(origin, inst.MinSpeed);
				jump.DrawGizmo(origin, inst.MaxSpeed);
			}
		}

		#region IPreviewable
		Bounds IPreviewable.WorldBounds
		{
			get
			{
				// Spans from the pivot by the cell size in world units, so the center is pivot
				// plus half that size. Unlike BlockCollider's box, there is no half-cell x shift.
				Vector3 size = WorldConstants.WorldFromCellPosition(CellSize);
				Vector3 origin = transform.position;
				return new Bounds(origin + size * 0.5f, size);
			}
		}

		void IPreviewable.DrawPreview(PreviewDrawProperties properties)
		{
			properties.DrawAssetVariant(_assetType, transform, _visualVariant);
		}

		GameObject IPreviewable.gameObject => gameObject;
		#endregion
	}
}
