/*
 * Finds which asset bundles known to the Abs instance are flagged required or shipped in its build
 * config, and loads or unloads the required ones as a group. Both name lists are rebuilt on every
 * call by matching each name from GetAllAssetBundleNames against
 * AbsBuildConfig.AssetBundleMetaItems. As a result, the counts and the IsAssetBundle checks
 * reflect the current config, but each one costs a full scan. DownloadAllRequiredAssetBundles
 * wraps each async load in an AbsRequest and collects them in an AbsBatchRequest. It starts a
 * coroutine on the Abs instance that waits on that batch, and returns the batch at once so the
 * caller can watch it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Components.AssetBundleSystem
{
    public class AbsPreloader
    {
        private Abs _abs;

        public AbsPreloader(Abs abs)
        {
            _abs = abs;
        }

        /// <summary>
        /// Each read rebuilds the whole filtered list, so cache the value if it is needed inside a
        /// loop.
        /// </summary>
        public int RequiredAssetBundleCount { get { return GetAllRequiredAssetBundleNames().Count; } }
        public int ShippedAssetBundleCount { get { return GetAllShippedAssetBundleNames().Count; } }

        public AbsBatchRequest DownloadAllRequiredAssetBundles()
        {
            var assetBundleNames = GetAllRequiredAssetBundleNames();
            var requests = new List<AbsRequest>(assetBundleNames.Count);
            foreach (var assetBunldeName in assetBundleNames)
            {
                // The explicit cast means Abs must implement IAssetBundleSystemHidden, or this
                // throws InvalidCastException.
                var assetBundleRequest = ((IAssetBundleSystemHidden)_abs).LoadAssetBundleAsync(assetBunldeName);
                var absRequest = new AbsRequest(assetBundleRequest, assetBunldeName);
                requests.Add(absRequest);
            }

            var absBatchRequest = new AbsBatchRequest(requests);
            // The coroutine runs on the Abs instance, and the batch goes back to the caller before
            // that coroutine has passed its first yield.
            _abs.StartCoroutine(DownloadAllAssetBundles_Coroutine(absBatchRequest));
            return absBatchRequest;
        }

        public bool UnloadAllRequiredAssetBundles()
        {
            List<string> assetBundleNames = GetAllRequiredAssetBundleNames();

            int assetBundleUnloadCount = 0;
            int assetBundleUnloadedCount = 0;
            foreach (string assetBunldeName in assetBundleNames)
            {
                // Only bundles that are already downloaded are tried, and only those are counted.
                // Example: 3 required, 2 downloaded, 1 unloaded gives the log "attempted: 2,
                // success: 1" and returns true.
                if (_abs.IsAssetBundleDownloaded(assetBunldeName))
                {
                    assetBundleUnloadCount++;
                    
                    // Neither the bundle nor its dependencies are forced, so UnloadAssetBundle may
                    // return false, and only true results are counted.
                    if(_abs.UnloadAssetBundle(assetBunldeName, 
                                              forceUnloadBundle: false,
                                              forceUnloadDependencies: false))
                    {
                        assetBundleUnloadedCount++;
                    }
                }
            }

            Logging.Log.AssetBundleSystem.LogFormat("UnloadAllRequiredAssetBundles() attempted: {0}, success: {1} ",
                                                    assetBundleUnloadCount,
                                                    assetBundleUnloadedCount);

            // True when at least one unload succeeded, not when all did; with no required or no
            // downloaded bundles it returns false.
            return assetBundleUnloadedCount > 0;
        }

        public bool IsAssetBundleShipped(string assetBundleName)
        {
            List<string> shippedAssetBundleNames = GetAllShippedAssetBundleNames();
            return shippedAssetBundleNames.Contains(assetBundleName);
        }

        public bool IsAssetBundleRequired(string assetBundleName)
        {
            List<string> requiredAssetBundleNames = GetAllRequiredAssetBundleNames();
            return requiredAssetBundleNames.Contains(assetBundleName);
        }

        /// <summary>
        /// Keeps the order of GetAllAssetBundleNames, and the break adds each listed name at most
        /// once even if several meta items match it. A name with no meta item, or with IsRequired
        /// false on all of its items, is left out.
        /// </summary>
        private List<string> GetAllRequiredAssetBundleNames()
        {
            var result = new List<string>();

            List<string> allAssetBundleNames = _abs.GetAllAssetBundleNames();
            foreach (string assetBundleName in allAssetBundleNames)
            {
                foreach (AssetBundleMetaItem assetBundleMetaItem in _abs.AbsBuildConfig.AssetBundleMetaItems)
                {
                    if (assetBundleMetaItem.IsRequired &&
                        assetBundleMetaItem.AssetBundleName == assetBundleName)
                    {
                        result.Add(assetBundleName);
                        break;
                    }
                }
            }
            return result;
        }
        
        private List<string> GetAllShippedAssetBundleNames()
        {
           List<string> allAssetBundleNames = _abs.GetAllAssetBundleNames();
            var result = new List<string>();
            foreach (string assetBundleName in allAssetBundleNames)
            {
                foreach (AssetBundleMetaItem assetBundleMetaItem in _abs.AbsBuildConfig.AssetBundleMetaItems)
                {
                    if (assetBundleMetaItem.IsShipped &&
                        assetBundleMetaItem.AssetBundleName == assetBundleName)
                    {
                        result.Add(assetBundleName);
                        break;
                    }
                }
            }
            return result;
        }

        private IEnumerator DownloadAllAssetBundles_Coroutine(AbsBatchRequest absBatchRequest)
        {
            // The end-of-frame wait delays the coroutine's first look at the batch until the
            // current frame has finished; it then yields the batch itself.
            yield return new WaitForEndOfFrame();
            yield return absBatchRequest;
        }
    }
}
