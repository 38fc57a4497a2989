using System;
using NORLAFEN.Components.AssetBundleSystem;

namespace NORLAFEN.Venus
{
    /// <summary>A MapModel in an AssetBundle.</summary>
    [Serializable]
    public class MapModelReference : AssetBundleReference
    {
        public MapModelReference()
        {
        }

        public MapModelReference(string assetBundleName, string assetName) : base(assetBundleName, assetName)
        {
        }

        public override Type AssetType => typeof(MapModel);
    }
}
