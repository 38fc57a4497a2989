/*
 * Points the analytics system at the endpoint from the downloaded manifest on each bootstrap
 * refresh. It reads the manifest item, so that item must be configured and must already hold a
 * manifest. The prefix is rewritten only when the manifest item reports a change, and this item
 * then marks its own change.
 */
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Venus.Analytics;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Prepares the AnalyticsSystem by setting up the url where data should be send too
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Bootstrap/AnalyticsBootstrapItem")]
    public class AnalyticsBootstrapItem : BootstrapItem
    {

        public override void Initialize(Bootstrap bootstrap)
        {
            base.Initialize(bootstrap);
        }

        public override void Refresh(bool isHardRefresh)
        {
            base.Refresh(isHardRefresh);

            var manifestItem = Bootstrap.GetBootstrapItem<ManifestBootstrapItem>();
            if (manifestItem == null)
            {
                OnError.Invoke(this, "Unable to get Manifest, no ManifestBootstrapItem was configured");
                return;
            }

            // An unchanged manifest needs no new prefix, so the refresh succeeds without touching
            // the analytics system.
            if (!manifestItem.HasChanged)
            {
                OnSuccess.Invoke(this);
                return;
            }

            if (!AnalyticsSystem.IsInstantiated())
            {
                OnError.Invoke(this, "Analytics system is not available");
                return;
            }

            var analyticsUrl = manifestItem.Manifest.Endpoint;
            AnalyticsSystem.Instance.SetPrefix(analyticsUrl);

            HasChanged = true;
            OnSuccess.Invoke(this);
        }
    }
}
