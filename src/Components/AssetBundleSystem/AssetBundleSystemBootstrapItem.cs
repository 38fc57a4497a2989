using System.Collections;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.Logging;
using UnityEngine;

namespace NORLAFEN.Components.AssetBundleSystem
{
    /// <summary>
    /// Initialises the asset-bundle system (<see cref="Abs"/>) from its manifest, then loads the AssetBundles its
    /// build config marks as required. The items after it load their assets through Abs.
    /// </summary>
    [CreateAssetMenu(fileName = "New AssetBundleSystemBootstrapItem",
                     menuName = "NORLAFEN Tools/AssetBundleSystem/Create AssetBundleSystemBootstrapItem",
                     order = 5550)]
    public class AssetBundleSystemBootstrapItem : BootstrapItem
    {
        public override void Initialize(Bootstrap bootstrap)
        {
            base.Initialize(bootstrap);

            Abs.Instance.OnInitialized.AddListener(Abs_OnInitialized);
            Abs.Instance.OnInitializeFailed.AddListener(message => OnError.Invoke(this, message));
        }

        public override void Refresh(bool isHardRefresh)
        {
            base.Refresh(isHardRefresh);

            if (Abs.Instance.IsInitialized)
            {
                Bootstrap.StartCoroutine(DoLoadRequiredAssetBundles());
                return;
            }

            Abs.Instance.Initialize();
        }

        private void Abs_OnInitialized()
        {
            HasChanged = true;
            Bootstrap.StartCoroutine(DoLoadRequiredAssetBundles());
        }

        private IEnumerator DoLoadRequiredAssetBundles()
        {
            var batchRequest = Abs.Instance.DownloadAllRequiredAssetBundles();
            yield return batchRequest;

            if (!batchRequest.IsSuccess())
            {
                OnError.Invoke(this, "Unable to load the required AssetBundles: " + batchRequest.ErrorMessage);
                yield break;
            }

            Log.AssetBundleSystem.LogFormat("Loaded {0} required AssetBundle(s): {1}", batchRequest.AbsRequests.Count,
                string.Join(", ", batchRequest.AbsRequests.ConvertAll(request => request.AssetBundleName)));
            OnSuccess.Invoke(this);
        }
    }
}
