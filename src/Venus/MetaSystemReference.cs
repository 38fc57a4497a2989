using System;
using NORLAFEN.Components.AssetBundleSystem;

namespace NORLAFEN.Venus
{
    /// <summary>A MetaSystem in an AssetBundle.</summary>
    [Serializable]
    public class MetaSystemReference : AssetBundleReference
    {
        public MetaSystemReference()
        {
        }

        public MetaSystemReference(string assetBundleName, string assetName) : base(assetBundleName, assetName)
        {
        }

        public override Type AssetType => typeof(MetaSystem);
    }
}
