/*
 * Declares how bundles are delivered and which platform's bundles to fetch. The hidden interface
 * loads a bundle by name, reads or overrides the delivery mode, and sets the build config or gets
 * the runtime config.
 */
using AssetBundles;

namespace NORLAFEN.Components.AssetBundleSystem
{
    ////////////////////////////////////////////////////////////////////////////
    public enum AssetBundleDeliveryMode
    {
        SimulateInEditor = 0,
        RemoteServer = 1,
        LocalServer = 2,
    }

    ////////////////////////////////////////////////////////////////////////////
    public enum PlatformToFetchBundleFrom
    {
        BuildTargetPlatform = 0,
        UnityEditorPlatform = 1,
    }
    
    ////////////////////////////////////////////////////////////////////////////
    public interface IAssetBundleSystemHidden
    {
        /// <summary>
        /// Returns an operation rather than a bundle, so callers follow the load through it.
        /// </summary>
        AssetBundleLoadAssetOperation LoadAssetBundleAsync(string assetBundleName);
        AssetBundleDeliveryMode AssetBundleDeliveryMode { get; }
        void SetAssetBundleDeliveryModeOverride(AssetBundleDeliveryMode assetBundleDeliveryMode);
        void SetAbsBuildConfig(AbsBuildConfig config);
        AbsRuntimeConfig GetAbsRuntimeConfig();
    }
}
