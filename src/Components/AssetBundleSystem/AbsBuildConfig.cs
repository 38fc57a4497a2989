/*
 * Editor-created asset that stores the per-bundle meta items with their shipped and required
 * flags, plus folder-clearing, copy and compression options for building bundles. RebuildData
 * resynchronises the item list with a fresh set of bundle names, and the toggle methods flip one
 * flag on every item.
 */
using System;
using System.Collections.Generic;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Components.AssetBundleSystem
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New " + MenuName, menuName = "NORLAFEN Tools/AssetBundleSystem/Create " + MenuName, order = 5550)]
    public class AbsBuildConfig : ScriptableObject 
    {
        #region Classes
        
        #endregion
        
        
        #region Constants

        private const string MenuName = "AbsBuildConfig";
        
        #endregion

        
        #region Enums
        
        public enum ClearFoldersOptions
        {
            DontClear,
            ClearAll,
            CleanOnlyBuildingPlatforms,
        }
        
        #endregion
        

        #region Events
        
        #endregion
        
        
        #region Fields

        [SerializeField] private AbsCompressOptions _compressOptions;

        [SerializeField] private List<AssetBundleMetaItem> _assetBundleMetaItems = new List<AssetBundleMetaItem>();
        [SerializeField] private ClearFoldersOptions _clearAbsOutputFolder = ClearFoldersOptions.ClearAll;
        [SerializeField] private ClearFoldersOptions _clearAbsStreamingAssetsFolder = ClearFoldersOptions.ClearAll;
        [SerializeField] private bool _copyToAbsStreamingAssetsFolder = true;
     
        #endregion


        #region Methods

        public List<AssetBundleMetaItem> AssetBundleMetaItems => _assetBundleMetaItems;

        public ClearFoldersOptions ClearAbsOutputFolder => _clearAbsOutputFolder;

        public ClearFoldersOptions ClearAbsStreamingAssetsFolder => _clearAbsStreamingAssetsFolder;

        public bool CopyToAbsStreamingAssetsFolder => _copyToAbsStreamingAssetsFolder;
        
        public AbsCompressOptions CompressOptions => _compressOptions;

        /// <summary>
        /// Keeps the settings of names that still exist, adds default items for new names and drops
        /// items whose name is absent; the result follows the order of assetBundleNames. Example:
        /// items [a, b] with names [b, c] become [b (kept), c (new)].
        /// </summary>
        public void RebuildData(string[] assetBundleNames)
        {
            // A snapshot is needed because the live list is cleared before matching.
            var assetBundleMetaItemsCopy = new List<AssetBundleMetaItem>();
            foreach (var assetBundleMetaItem in _assetBundleMetaItems)
            {
                assetBundleMetaItemsCopy.Add(assetBundleMetaItem);
            }
            
            _assetBundleMetaItems.Clear();
            
            foreach (var assetBundleName in assetBundleNames)
            {
                AssetBundleMetaItem newAssetBundleMetaItem = null;
                // First match wins; a name repeated in assetBundleNames gets the same matched item
                // for each occurrence.
                foreach (var assetBundleMetaCopy in assetBundleMetaItemsCopy)
                {
                    if (assetBundleMetaCopy.AssetBundleName == assetBundleName)
                    {
                        newAssetBundleMetaItem = assetBundleMetaCopy;
                        break;
                    }
                }

                if (newAssetBundleMetaItem == null)
                {
                    newAssetBundleMetaItem = new AssetBundleMetaItem(assetBundleName);
                }

                _assetBundleMetaItems.Add(newAssetBundleMetaItem);
            }
        }

        public void ToggleIsShippedForAll()
        {
            if (_assetBundleMetaItems.Count == 0)
            {
                return;
            }
            // Flips each item's own value rather than setting one value for all, so mixed flags
            // stay mixed: [true, false] becomes [false, true]. Each item is replaced by a new one
            // built from its name and its unchanged IsRequired.
            for (int i = 0; i < _assetBundleMetaItems.Count; i++)
            {
                _assetBundleMetaItems[i] = new AssetBundleMetaItem(_assetBundleMetaItems[i].AssetBundleName, 
                    !_assetBundleMetaItems[i].IsShipped, _assetBundleMetaItems[i].IsRequired);
            }
        }
        
        public void ToggleIsRequiredForAll()
        {
            if (_assetBundleMetaItems.Count == 0)
            {
                return;
            }
            
            // Same per-item flip as above, applied to IsRequired while IsShipped is kept.
            for (int i = 0; i < _assetBundleMetaItems.Count; i++)
            {
                _assetBundleMetaItems[i] = new AssetBundleMetaItem(_assetBundleMetaItems[i].AssetBundleName, 
                    _assetBundleMetaItems[i].IsShipped, !_assetBundleMetaItems[i].IsRequired);
            }
        }

        #endregion
    }
}
