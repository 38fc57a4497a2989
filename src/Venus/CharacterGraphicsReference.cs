using System;
using NORLAFEN.Components.AssetBundleSystem;

namespace NORLAFEN.Venus
{
    /// <summary>A CharacterGraphics in an AssetBundle.</summary>
    [Serializable]
    public class CharacterGraphicsReference : AssetBundleReference
    {
        public CharacterGraphicsReference()
        {
        }

        public CharacterGraphicsReference(string assetBundleName, string assetName) : base(assetBundleName, assetName)
        {
        }

        public override Type AssetType => typeof(CharacterGraphics);
    }
}
