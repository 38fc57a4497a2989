/*
 * Answers whether a bundle name is marked shipped or required in the AbsBuildConfig of the Abs
 * singleton, so Abs.Instance and its config must exist before any call. Each query rebuilds the
 * matching name list from the meta items and compares names after slash conversion.
 */
using System.Collections.Generic;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Components.AssetBundleSystem
{
    public static class AbsBuildConfigUtility
    {
        #region Methods

        public static bool IsAssetBundleShipped(string assetBundleName)
        {
            return GetAssetBundleNamesWithIsShipped().Contains(ConvertSlashes(assetBundleName));
        }

        public static bool IsAssetBundleRequired(string assetBundleName)
        {
            return GetAssetBundleNamesWithIsRequired().Contains(ConvertSlashes(assetBundleName));
        }
        
        /// <summary>
        /// Rebuilt on every call, so edits to the config show up at once at the cost of a full scan
        /// per lookup.
        /// </summary>
        private static List<string> GetAssetBundleNamesWithIsShipped()
        {
            var assetBundleNames = new List<string>();
            foreach (var assetBundleMetaItem in Abs.Instance.AbsBuildConfig.AssetBundleMetaItems)
            {
                if (assetBundleMetaItem.IsShipped)
                {
                    assetBundleNames.Add(ConvertSlashes(assetBundleMetaItem.AssetBundleName));
                }
            }
            
            return assetBundleNames;
        }
        
        private static List<string> GetAssetBundleNamesWithIsRequired()
        {
            var assetBundleNames = new List<string>();
            foreach (var assetBundleMetaItem in Abs.Instance.AbsBuildConfig.AssetBundleMetaItems)
            {
                if (assetBundleMetaItem.IsRequired)
                {
                    assetBundleNames.Add(ConvertSlashes(assetBundleMetaItem.AssetBundleName));
                }
            }
            
            return assetBundleNames;
        }

        /// <summary>
        /// Applied to both the stored names and the queried name so a bundle matches whichever
        /// slash style either side uses.
        /// </summary>
        private static string ConvertSlashes(string assetBundleName)
        {
            return FileUtility.ConvertSlashesToSystemSeperatorChar(assetBundleName);
        }
        
        #endregion
    }
}
