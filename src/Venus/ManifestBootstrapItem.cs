/*
 * Obtains the manifest that later bootstrap items read, either from an override or by downloading
 * it from a URL built from the base address and the build information. The result is kept in a
 * small expiring cache, so a refresh within the cache lifetime succeeds at once without
 * downloading. A newly stored manifest sets HasChanged. A failed download reports an error and
 * stores nothing, so the next refresh tries again.
 */
using System;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.Logging;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Downloads Venus manifest file and provides it to subsequent bootstrap items.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(menuName = "Venus/Bootstrap/ManifestBootstrapItem")]
    public class ManifestBootstrapItem : BootstrapItem
    {
        /// <summary>
        /// Holds an optional struct value together with an expiry time, which is computed from a
        /// fixed lifetime whenever the value is set.
        /// </summary>
        private class ExpirableValue<T> where T : struct
        {
            private T? _option;
            private DateTime _expiration;
            private TimeSpan _lifetime;

            public ExpirableValue(TimeSpan lifetime)
            {
                _option = null;
                _lifetime = lifetime;
            }

            /// <summary>
            /// Reading before any set throws InvalidOperationException from Nullable.Value. The
            /// getter ignores expiry; HasValue is what tells whether the value is still current.
            /// </summary>
            public T Value
            {
                get
                {
                    return _option.Value;
                }

                set
                {
                    SetValueAtTime(value, DateTime.UtcNow);
                }
            }

            public bool HasValue
            {
                get
                {
                    return HasValueAtTime(DateTime.UtcNow);
                }
            }

            public bool HasValueAtTime(DateTime now)
            {
                if (!_option.HasValue)
                {
                    return false;
                }

                // The value is still valid at the exact expiry instant. Example: with a 60-minute
                // lifetime set at time T, expiry is T+60min, so a check at T+60min returns true
                // and any later one returns false.
                if (now > _expiration)
                {
                    return false;
                }

                return true;
            }

            public void SetValueAtTime(T value, DateTime now)
            {
                _option = value;
                // Every set restarts the lifetime from the given time.
                _expiration = now.Add(_lifetime);
            }
        }

        [Header("Manifest")]
        [SerializeField]
        private string _towerManifestBaseURL = "https://manifest.example";
        
        [Header("Caching")]
        [SerializeField]
        private bool _enableManifestCaching = true;

        [SerializeField]
        private int _cacheManifestForMinutes = 60;
        
        private ExpirableValue<Manifest> _manifest;

        public Manifest Manifest { get { return _manifest.Value; } }

        public override void Initialize(Bootstrap bootstrap)
        {
            base.Initialize(bootstrap);

            // With caching disabled the lifetime is zero, so a stored manifest expires at the
            // instant it was set, and any refresh after that downloads again.
            var cacheForTimeSpan = _enableManifestCaching
                ? TimeSpan.FromMinutes(_cacheManifestForMinutes)
                : new TimeSpan();
            
            _manifest = new ExpirableValue<Manifest>(cacheForTimeSpan);
            
            OnError.AddListener((item, message) =>
            {
                Log.Bootstrap.LogErrorFormat(message);
            });
        }

        public override void Refresh(bool isHardRefresh)
        {
            base.Refresh(isHardRefresh);

            // Skip if manifest has already been downloaded
            if (_manifest.HasValue)
            {
                // Unlike the override and download paths, this path does not set HasChanged.
                OnSuccess.Invoke(this);
                return;
            }

            // The override is chosen before any download and is cached with the same lifetime as a
            // downloaded manifest.
            if (ManifestOverride.IsEnabled)
            {
                var manifest = ManifestOverride.Manifest;

                Log.Bootstrap.LogFormat("Using manifest override:");
                Log.Bootstrap.LogFormat("Version     = {0}", manifest.Version);
                Log.Bootstrap.LogFormat("Platform    = {0}", manifest.Platform);
                Log.Bootstrap.LogFormat("State       = {0}", manifest.State);
                Log.Bootstrap.LogFormat("Endpoint    = {0}", manifest.Endpoint);
                Log.Bootstrap.LogFormat("AssetBundle = {0}", manifest.AssetBundle);

                _manifest.Value = manifest;

                HasChanged = true;
                OnSuccess.Invoke(this);
                
                return;
            }

            var configuration = BuildConfiguration.Current;

            Log.Bootstrap.LogFormat("BuildInformation:");
            Log.Bootstrap.LogFormat("Version  = {0}", configuration.Info.GetBackendVersion());
            Log.Bootstrap.LogFormat("Platform = {0}", configuration.Info.Platform);
            Log.Bootstrap.LogFormat("Secret   = {0}", string.IsNullOrEmpty(configuration.Info.Secret) ? "<none>" : "<hidden>");

            var manifestURL = TowerManifestHelper.MakeManifestURL(_towerManifestBaseURL, configuration.Info);

            Log.Bootstrap.LogFormat("Downloading tower manifest from: {0}", manifestURL);

            var promise = new TowerManifestDownloader(manifestURL);
            // Completion is asynchronous: OnSuccess or OnError is invoked later from this
            // callback, and Refresh returns before the download finishes.
            promise.HandleAndReturn(Bootstrap).Then(res =>
            {
                // On rejection nothing is stored, so HasValue stays false and the next refresh
                // retries the download.
                if (res.Rejected)
                {
                    OnError.Invoke(
                        this,
                        string.Format(
                            "ManifestBootstrapItem encountered an error while downloading the manifest from: {0} error was: {1}",
                            manifestURL,
                            res.Error));
                }
                else
                {
                    Log.Bootstrap.LogFormat("Manifest was downloaded from: {0}", manifestURL);
                    Log.Bootstrap.LogFormat("Version     = {0}", res.Value.Version);
                    Log.Bootstrap.LogFormat("Platform    = {0}", res.Value.Platform);
                    Log.Bootstrap.LogFormat("State       = {0}", res.Value.State);
                    Log.Bootstrap.LogFormat("Endpoint    = {0}", res.Value.Endpoint);
                    Log.Bootstrap.LogFormat("AssetBundle = {0}", res.Value.AssetBundle);

                    _manifest.Value = res.Value;

                    HasChanged = true;
                    OnSuccess.Invoke(this);
                }
            });
        }
    }
}
