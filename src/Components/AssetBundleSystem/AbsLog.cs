/*
 * Builds a plain-text diagnostic report of the asset bundle system from the Abs singleton: a
 * system section with config name, delivery mode and active variants, then two tables of bundles.
 * Each row comes from AssetBundleLog, which asks Abs for one bundle's cache, load, required,
 * shipped, streaming, variant, dependency and reference state, with cells padded to a fixed width
 * so columns line up. Once Abs exists, ToString needs it to be initialized, because the variant
 * table calls GetAllAssetBundlesWithVariant, which throws otherwise.
 */
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


namespace NORLAFEN.Components.AssetBundleSystem
{
    public class AbsLog
    {
        #region Constructors

        public AbsLog()
        {
        }

        #endregion


        #region ToString Methods

        public override string ToString()
        {
            // Without an instance there is nothing to query, so the report is empty before any
            // Abs.Instance access.
            if (!Abs.IsInstantiated())
            {
                return string.Empty;
            }
            
            var furtherInfoStringBuilder = new StringBuilder();

            furtherInfoStringBuilder.Append(GetSystemInfo());
            // The first table lists every bundle name, the second only the names the manager
            // reports with variants.
            furtherInfoStringBuilder.Append(GetAllAssetBundleInfo(true, true));
            furtherInfoStringBuilder.Append(GetAllAssetBundleInfo(false, true));

            return furtherInfoStringBuilder.ToString();
        }

        public string GetSystemInfo()
        {
            var systemInfoStringBuilder = new StringBuilder();
            
            systemInfoStringBuilder.AppendLine("ASSET BUNDLE SYSTEM");
            systemInfoStringBuilder.AppendLine();
            
            systemInfoStringBuilder.AppendFormat(
                "AbsBuildConfig={0}\n", Abs.Instance.AbsBuildConfig.name);
            systemInfoStringBuilder.AppendFormat(
                "AssetBundleDeliveryMode={0}\n", ((IAssetBundleSystemHidden)Abs.Instance).AssetBundleDeliveryMode);
            systemInfoStringBuilder.AppendFormat(
                "ActiveVariants={0}\n", string.Join(",", Abs.Instance.ActiveVariants.ToArray()));
            
            return systemInfoStringBuilder.ToString();
        }

        public string GetAllAssetBundleInfo(bool willIncludeNonVariants, bool useLayoutWithTabs)
        {
            var allAssetBundleInfoStringBuilder = new StringBuilder();
            
            allAssetBundleInfoStringBuilder.AppendLine();

            var assetBundleNames = new List<string>();
            
            if (willIncludeNonVariants)
            {
                allAssetBundleInfoStringBuilder.AppendLine("ASSET BUNDLES + VARIANTS");
                allAssetBundleInfoStringBuilder.AppendLine();

                // In editor simulation the names are not listed; assetBundleNames stays empty, so
                // only the notice is written and the table is skipped.
                if (((IAssetBundleSystemHidden)Abs.Instance).AssetBundleDeliveryMode == AssetBundleDeliveryMode.SimulateInEditor)
                {
                    allAssetBundleInfoStringBuilder.AppendFormat("List Not Available when AssetBundleDeliveryMode={0}",
                        ((IAssetBundleSystemHidden)Abs.Instance).AssetBundleDeliveryMode);
                    allAssetBundleInfoStringBuilder.AppendLine("\n");
                }
                else
                {
                    assetBundleNames = Abs.Instance.GetAllAssetBundleNames();
                }
            }
            else
            {
                allAssetBundleInfoStringBuilder.AppendLine("ASSET BUNDLE (ONLY VARIANTS)");
                allAssetBundleInfoStringBuilder.AppendLine("\n");

                assetBundleNames = Abs.Instance.GetAllAssetBundlesWithVariant();
            }
            
            if (assetBundleNames.Count > 0)
            {
                string tableRow = string.Empty;
                
                // Headers is static and overwritten in place, but the padding does not grow on
                // repeat: "Cach" gains six spaces the first time and stays ten characters on every
                // later call. The loop also builds the format string "{0}\t{1}\t...{8}\t".
                for (int i = 0; i < Headers.Length; ++i)
                {
                    Headers[i] = GetFormattedTableCell(Headers[i].ToString());
                    tableRow += "{" + i + "}" + "\t";
                }

                tableRow += "\n";
                
                // Without tabs, the ten-character padding is the only column separator.
                if (!useLayoutWithTabs)
                {
                    tableRow = tableRow.Replace("\t", string.Empty);
                }
                allAssetBundleInfoStringBuilder.AppendFormat(tableRow, Headers);
                
                foreach (var assetBundleName in assetBundleNames)
                {
                    var assetBundleLog = new AssetBundleLog(assetBundleName, useLayoutWithTabs);
                    // A built row is already longer than ten characters, so this padding leaves it
                    // unchanged.
                    var formattedResult = GetFormattedTableCell(assetBundleLog.ToString());
                    allAssetBundleInfoStringBuilder.AppendFormat(formattedResult);
                }
            }

            allAssetBundleInfoStringBuilder.AppendLine("\n\n");
            
            return allAssetBundleInfoStringBuilder.ToString();
        }

        #endregion


        #region Methods

        public static string GetFormattedTableCell(string s)
        {
            // PadRight never truncates, so strings of ten characters or more come back unchanged
            // and long bundle names widen their row.
            const int desiredLength = 10;
            return s.PadRight(desiredLength, ' ');
        }
        
        #endregion
        
        #region Static Variables

        /// <summary>
        /// Order must match desiredOrder in AssetBundleLog.ToString, since headers and values are
        /// placed by the same position.
        /// </summary>
        private static readonly object[] Headers =
        {
            "Cach", // true if cached
            "Load", // true if bundle has been downloaded.
            "Req",  // true if required locally
            "Ship",  // true if shipped with app
            "Stre",  // true if bundle is already at first location to look @ streaming assets.
            "Vari",  // true if the bundle is listed among the bundles with variants
            "Dep#", // number of dependencies it has
            "Ref#", // number of references the bundle has
            "Name", // name of bundle.
        };
        
        #endregion
    }
    
    public class AssetBundleLog
    {
        #region Constructors
        
        private string _assetBundleName;
        private bool _useLayoutWithTabs;
        
        public AssetBundleLog(string assetBundleName, bool useLayoutWithTabs)
        {
            _assetBundleName = assetBundleName;
            _useLayoutWithTabs = useLayoutWithTabs;
        }

        #endregion


        #region ToString Methods

        public override string ToString()
        {
            // Booleans print as True or False and counts are zero-padded, so 3 becomes 0003,
            // before every cell is padded to ten characters.
            object[] desiredOrder =
            {
                Abs.Instance.IsAssetBundleCached(_assetBundleName),
                Abs.Instance.IsAssetBundleDownloaded(_assetBundleName),
                Abs.Instance.AbsPreloader.IsAssetBundleRequired(_assetBundleName),
                Abs.Instance.AbsPreloader.IsAssetBundleShipped(_assetBundleName),
                Abs.Instance.IsAssetBundleInStreamingAssets(_assetBundleName),
                Abs.Instance.IsAssetBundleVariant(_assetBundleName),
                string.Format("{0:0000}", Abs.Instance.GetAssetBundleDependencyCount(_assetBundleName)),
                string.Format("{0:0000}", Abs.Instance.GetAssetBundleReferenceCount(_assetBundleName)),
                _assetBundleName,
            };

            string tableRow = string.Empty;
            
            for (int i = 0; i < desiredOrder.Length; ++i)
            {
                desiredOrder[i] = AbsLog.GetFormattedTableCell(desiredOrder[i].ToString());
                tableRow += "{" + i + "}" + "\t";
            }

            tableRow += "\n";

            if (!_useLayoutWithTabs)
            {
                tableRow = tableRow.Replace("\t", string.Empty);
            }
            
            // Uses the same "{i}\t" layout as the header row, so each value lands under its
            // header.
            return string.Format(tableRow, desiredOrder);
        }

        #endregion
    }
    
    
}
