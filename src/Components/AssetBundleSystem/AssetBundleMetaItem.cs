using System;
using UnityEngine;

namespace NORLAFEN.Components.AssetBundleSystem
{
    /// <summary>
    /// Decouples the need for assetBundleName being a packageName. An AssetBundle may be built as part of a filePath other than the packageName.
    /// At runtime this extra information is needed to determine if you should load at startup or not, or copy out, or not.
    /// </summary>
    [Serializable]
    public class AssetBundleMetaItem
    {
        public const string IsShippedTooltip = "Determines if the AssetBundle" +
                                               " is auto-copied to 'Assets/StreamingAssets/' during build process at edit-time.";
        public const string IsRequiredTooltip = "Determines if the AssetBundle" +
                                                " is auto-loaded during Bootstrap process at runtime.";

        /// <summary>
        /// Not required by default, so a new item is not loaded at startup.
        /// </summary>
        [Tooltip(IsRequiredTooltip)]
        [SerializeField]
        bool _isRequired = false;
        /// <summary>
        /// Shipped by default, so a new item is copied to StreamingAssets unless cleared.
        /// </summary>
        [Tooltip(IsShippedTooltip)]
        [SerializeField]
        bool _isShipped = true;
        [SerializeField]
        string _assetBundleName = string.Empty;
       
        /// <summary>
        /// Keeps the field defaults: shipped true, required false.
        /// </summary>
        public AssetBundleMetaItem(string assetBundleName)
        {
            _assetBundleName = assetBundleName;
        }

        public AssetBundleMetaItem(string assetBundleName, bool isShipped, bool isRequired)
            :this(assetBundleName)
        {
            _isShipped = isShipped;
            _isRequired = isRequired;
        }

        public bool IsShipped { get { return _isShipped; } }
        public bool IsRequired { get { return _isRequired; } }
        public string AssetBundleName { get { return _assetBundleName; } }
    }
}
