using System;
using NORLAFEN.Components.AssetBundleSystem;

namespace NORLAFEN.Venus
{
    /// <summary>A ConfirmationPopupSystem in an AssetBundle.</summary>
    [Serializable]
    public class ConfirmationPopupSystemReference : AssetBundleReference
    {
        public ConfirmationPopupSystemReference()
        {
        }

        public ConfirmationPopupSystemReference(string assetBundleName, string assetName) : base(assetBundleName, assetName)
        {
        }

        public override Type AssetType => typeof(ConfirmationPopupSystem);
    }
}
