using NORLAFEN.Components.Logging;

namespace AssetBundles
{
    public class AssetBundlesLogCategory : LogCategory
    {
        public AssetBundlesLogCategory(int categoryId) : base(categoryId)
        {
            Log.AssetBundles = this;
            CategoryText = "AssetBundles";
        }
    }
}
