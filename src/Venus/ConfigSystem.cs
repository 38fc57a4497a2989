using System;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// The configuration the game server hands out (when the next map unlocks).
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/ConfigSystem")]
    public class ConfigSystem : ScriptableObjectSystem
    {
        public ConfigSystemData Config { get; private set; }

        public event Action<ConfigSystemData> OnConfigUpdated;

        public Promise<None, RefreshError> RefreshConfig()
        {
            Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();

            BackendSystem.API.FetchConfig().Then(promise =>
            {
                if (promise.Rejected)
                {
                    deferred.Reject(RefreshErrors.From(promise.Error));
                    return;
                }

                ConfigSystemData config = new ConfigSystemData();
                config.UnlockNextMap.Enabled = promise.Value.NextMapUnlockEnabled;
                config.UnlockNextMap.Date = promise.Value.NextMapUnlockDate;
                Config = config;

                OnConfigUpdated?.Invoke(Config);
                deferred.Resolve();
            });

            return deferred;
        }
    }
}
