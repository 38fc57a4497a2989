/*
 * Picks one asset of a requested type from the current theme and passes its prefab to
 * RenderHelpers. The prefab is drawn through the configured camera at the parent transform. The
 * bool result tells the caller whether a draw was queued.
 */
using UnityEngine;

public class PreviewDrawProperties
{
    public Theme CurrentTheme;
    public Camera Camera;

    public bool DrawAssetVariant(ThemedAssetType type, Transform parent, int variant)
    {
        if(CurrentTheme == null)
        {
            return false;
        }

        ThemedAsset[] assets = CurrentTheme.RequestAssets(type);
        if (assets != null && assets.Length > 0)
        {
            // Negative variants are clamped to 0 and larger ones wrap around. With 3 assets,
            // variant 5 picks index 2 and variant -4 picks index 0.
            var asset = assets[Mathf.Max(0, variant) % assets.Length];
            if (asset == null)
            {
                return false;
            }

            RenderHelpers.RenderPrefab(Camera, asset.gameObject, parent, Vector3.zero, Quaternion.identity, Vector3.one);
            return true;
        }

        return false;
    }

    public bool DrawAsset(ThemedAssetType type, Transform parent)
    {
        return DrawAssetVariant(type, parent, 0);
    }

}
