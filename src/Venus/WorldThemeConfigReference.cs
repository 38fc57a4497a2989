using System;
using NORLAFEN.Components.AssetBundleSystem;

namespace NORLAFEN.Venus
{
    /// <summary>A WorldThemeConfig in an AssetBundle.</summary>
    [Serializable]
    public class WorldThemeConfigReference : AssetBundleReference
    {
        public WorldThemeConfigReference()
        {
        }

        public WorldThemeConfigReference(string assetBundleName, string assetName) : base(assetBundleName, assetName)
        {
        }

        public override Type AssetType => typeof(WorldThemeConfig);
    }
}
