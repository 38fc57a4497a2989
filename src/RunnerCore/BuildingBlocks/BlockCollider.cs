using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	/// <summary>
	/// Physics body of a Block, on the Environment layer. Its shape follows the block's collider
	/// type.
	/// </summary>
	public class BlockCollider : MonoBehaviour
	{
		private BoxCollider boxCollider;
		public Block Block { get; private set; }


		/// <summary>
		/// Needs boxCollider, which Initialize creates only for the Box, Ramp and ReverseRamp
		/// types.
		/// </summary>
		public float FrontalTopEdgeY
		{
			get
			{
				Vector3 localEdgePoint = boxCollider.center + 0.5f * boxCollider.size;
				return transform.TransformPoint(localEdgePoint).y;
			}
			
		}

		private const float KThinColliderHeight = 2;
		/// <summary>
		/// Initializes the snake's ground physics.
		/// </summary>
		public void Initialize(Block owner)
		{
			name = "Collider";

			Block = owner;

			GameObject go = gameObject;
			// Parenting at local zero lines up the bounds below, which are computed from
			// Vector3.zero.
			go.transform.parent = owner.transform;
			go.transform.localPosition = Vector3.zero;
			go.layer = Layers.Environment.Value;
			
			if (Block.ColliderType == BlockColliderType.Box)
			{
				boxCollider = go.AddComponent<BoxCollider>();

				Bounds bounds = Block.GenerateThinCollider ? 
					ComputeThinBoxBounds(Vector3.zero) : 
					ComputeBoxBounds(Vector3.zero, Block.CellSize);
				
				boxCollider.center = bounds.center;
				boxCollider.size = bounds.size;
			}
			else if (Block.ColliderType == BlockColliderType.Ramp)
			{
				MakeRampCollider(Block.CellSize, go);
			}
			else if (Block.ColliderType == BlockColliderType.ReverseRamp)
			{
				MakeReverseRampCollider(Block.CellSize, go);
			}
		}

		/// <summary>
		/// The box starts half a cell left of the origin in x. Example: with cell width w and a
		/// span of 3 cells, x runs from -w/2 to 2.5w.
		/// </summary>
		public static Bounds ComputeBoxBounds(Vector3 plateauOrigin, Vector3i cellSpan)
		{
			const float KErrorPercentage = 0;

			Vector3 center = plateauOrigin;
			Vector3 size = WorldConstants.WorldFromCellPosition(cellSpan);

			center += size * 0.5f;
			center.x -= WorldConstants.CellSpanInWorld.x * 0.5f;
			size.z += KErrorPercentage;
			center.z -= KErrorPercentage * 0.5f;
			
			return new Bounds(center, size);
		}
		
		/// <summary>
		/// Full width and depth, but only KThinColliderHeight tall, with its top at 2 * CellSize.y.
		/// Example: 18 cells high gives center y 35 and top 36.
		/// </summary>
		private Bounds ComputeThinBoxBounds(Vector3 plateauOrigin)
		{
			Vector3 center = plateauOrigin;
			Vector3 size = WorldConstants.WorldFromCellPosition(Block.CellSize);

			size.y = KThinColliderHeight;
			
			center += size * 0.5f;
			center.x -= WorldConstants.CellSpanInWorld.x * 0.5f;
			center.y = center.y + (KThinColliderHeight * Block.CellSize.y - KThinColliderHeight);
			center.z =  center.z ;
			size.z =  size.z;
			
			return new Bounds(center, size);
		}

		private void MakeRampCollider(Vector3i cellSpan, GameObject colliderGO)
		{
			float width = cellSpan.x * WorldConstants.CellSpanInWorld.x;
			float height = cellSpan.y * WorldConstants.CellSpanInWorld.y;
			float depth = cellSpan.z * WorldConstants.CellSpanInWorld.z;

			// The box length equals the slope length, so the tilted box spans from bottom to top.
			float hypothenuse = Mathf.Sqrt(height * height + depth * depth);

			// For improved performance, we can use a small vertical box collider.
			// In this case, we need to displace the center of the collider a little bit,
			// so when the snake will jump on the compressed block, he will feel a bit of
			// impact.
			float boxHeight = Block.GenerateThinCollider ? KThinColliderHeight : 2 * cellSpan.y;
			Vector3 colliderSize = new Vector3(width, boxHeight, hypothenuse);

			Vector3 colliderCenter = colliderSize * 0.5f;
			colliderCenter.x -= WorldConstants.CellSpanInWorld.x * 0.5f;
			// Puts the box's top face at local y 0, so after the tilt that face lies on the slope.
			colliderCenter.y -= colliderSize.y;

			// Rotate to close the triangle
			float alpha = Mathf.Atan(height / depth);
			float alphaDegree = alpha * Mathf.Rad2Deg;
			// A negative angle about x lifts the far end, so the ramp rises along +z.
			colliderGO.transform.localRotation = Quaternion.AngleAxis(-alphaDegree, Vector3.right);

			// Set up collider for approximamtion
			boxCollider = colliderGO.AddComponent<BoxCollider>();
			boxCollider.center = colliderCenter;
			boxCollider.size = colliderSize;
		}
		
		private void MakeReverseRampCollider(Vector3i cellSpan, GameObject colliderGO)
		{
			float width = cellSpan.x * WorldConstants.CellSpanInWorld.x;
			float height = cellSpan.y * WorldConstants.CellSpanInWorld.y;
			float depth = cellSpan.z * WorldConstants.CellSpanInWorld.z;

			float hypothenuse = Mathf.Sqrt(height * height + depth * depth);

			// For improved performance, we can use a small vertical box collider.
			// In this case, we need to displace the center of the collider a little bit,
			// so when the snake will jump on the compressed block, he will feel a bit of
			// impact.
			float boxHeight = Block.GenerateThinCollider ? KThinColliderHeight :  2 * cellSpan.y;
			Vector3 colliderSize = new Vector3(width, boxHeight, hypothenuse);

			Vector3 colliderCenter = colliderSize * 0.5f;
			colliderCenter.x -= WorldConstants.CellSpanInWorld.x * 0.5f;
			colliderCenter.y -= colliderSize.y;

			// Rotate to close the triangle
			float alpha = Mathf.Atan(height / depth);
			float alphaDegree = alpha * Mathf.Rad2Deg;
			// The positive angle tilts the far end down, so the ramp falls along +z from the
			// raised start.
			colliderGO.transform.localRotation = Quaternion.AngleAxis(+alphaDegree, Vector3.right);
			// Lifting the pivot by the full height makes the slope start at the top.
			colliderGO.transform.localPosition = new Vector3(0, height);

			// Set up collider for approximamtion
			boxCollider = colliderGO.AddComponent<BoxCollider>();
			boxCollider.center = colliderCenter;
			boxCollider.size = colliderSize;
		}

		/// <summary>
		/// Positive when worldY is below the top edge. Needs the box collider, like
		/// FrontalTopEdgeY.
		/// </summary>
		public float DistanceToTopEdge(float worldY)
		{
			Vector3 localEdgePoint = boxCollider.center + 0.5f * boxCollider.size;
			return transform.TransformPoint(localEdgePoint).y - worldY;
		}
	}
}
