using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace NORLAFEN.Components.AssetBundleSystem
{
    /// <summary>Names an asset of an AssetBundle, and the type it is loaded as.</summary>
    [Serializable]
    public class AssetBundleReference
    {
        [SerializeField]
        private string _assetBundleName;
        [SerializeField]
        private string _assetName;

        public AssetBundleReference()
        {
        }

        public AssetBundleReference(string assetBundleName, string assetName)
        {
            _assetBundleName = assetBundleName;
            _assetName = assetName;
        }

        public string AssetBundleName => _assetBundleName;
        public string AssetName => _assetName;
        public virtual Type AssetType => typeof(Object);
    }
}
