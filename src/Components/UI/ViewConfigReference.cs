using System;
using NORLAFEN.Components.AssetBundleSystem;

namespace NORLAFEN.Components.UI
{
    /// <summary>A ViewConfig in an AssetBundle.</summary>
    [Serializable]
    public class ViewConfigReference : AssetBundleReference
    {
        public ViewConfigReference()
        {
        }

        public ViewConfigReference(string assetBundleName, string assetName) : base(assetBundleName, assetName)
        {
        }

        public override Type AssetType => typeof(ViewConfig);
    }
}
