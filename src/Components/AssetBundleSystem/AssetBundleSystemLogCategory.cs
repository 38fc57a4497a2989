/*
 * Labels the asset bundle log category and, when constructed, installs itself as
 * Log.AssetBundleSystem, which AbsPreloader and AbsRequest write to.
 */
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.AssetBundleSystem
{
    public class AssetBundleSystemLogCategory : LogCategory
    {
        public AssetBundleSystemLogCategory(int categoryId) : base(categoryId)
        {
            CategoryText = "AssetBundleSystem";
            
            Log.AssetBundleSystem = this;
        }

        public override string[] GetCallstackPrefixes()
        {
            string[] callstackPrefixes = { };
            return callstackPrefixes;
        }
    }
}
