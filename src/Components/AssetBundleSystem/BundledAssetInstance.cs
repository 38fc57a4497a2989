/*
 * Carries a loaded asset together with the bundle and asset names it came from, and can't be
 * changed from outside. AbsRequest.GetBundledAssetInstance builds one only after checking the
 * bundle name and a non-null asset.
 */
namespace NORLAFEN.Components.AssetBundleSystem
{
    public class BundledAssetInstance<T> where T : UnityEngine.Object
    {
        public BundledAssetInstance(string assetBundleName, string assetName, T asset)
        {
            AssetBundleName = assetBundleName;
            AssetName = assetName;
            Asset = asset;
        }

        public string AssetBundleName
        {
            get;
            private set;
        }

        public string AssetName
        {
            get;
            private set;
        }

        public T Asset
        {
            get;
            private set;
        }
    }
}
