/*
 * Marks where a themed asset goes inside a chunk. In the editor it draws the asset type's bounds
 * as a green wire gizmo. As a previewable, it has the preview draw the asset at its transform and
 * reports the type's default world bounds.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class ChunkAssetPlacer : MonoBehaviour, IPreviewable
	{
		[SerializeField] private ThemedAssetType _assetType;
		
		private ThemedAsset _asset;

		public ThemedAssetType AssetType => _assetType;
		
		/// <summary>
		/// Drawn only when an asset type is set, with the bounds center moved from the placer's
		/// local space to world space.
		/// </summary>
		private void OnDrawGizmos()
		{
			if(_assetType != null)
			{
				var bounds = _assetType.GetBounds();
				bounds.center = transform.TransformPoint(bounds.center);
				bounds.extents.Scale(transform.localScale);
				Gizmos.color = new Color(0f, 0, 0, 0f);
				Gizmos.DrawCube(bounds.center, bounds.extents);

				Gizmos.color = new Color(0, 1, 0, 1f);
				Gizmos.DrawWireCube(bounds.center, bounds.extents);
			}
		}

		#region IPreviewable
		public void DrawPreview(PreviewDrawProperties properties)
		{
			properties.DrawAsset(_assetType, transform);
		}

		public Bounds WorldBounds => ThemedAssetType.GetDefaultWorldBounds(_assetType, transform);
		GameObject IPreviewable.gameObject => gameObject;

		#endregion
	}
}
