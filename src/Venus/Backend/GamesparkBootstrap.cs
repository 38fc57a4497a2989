/*
 * Brings up the GameSparks SDK during bootstrap and publishes the backend API.
 * GamesparkBootstrapExecutor queues actions under a lock and runs them once per frame from a
 * coroutine. GamesparkBootstrapItem.Initialize starts that coroutine and creates storage. Refresh
 * then resolves a GamesparkConfig for the manifest's endpoint and starts
 * EnsureGamesparksPlatformAvailable. That coroutine initialises or reconnects the SDK, waits until
 * GS.Available, rebuilds GamesparkBackendAPI when needed and assigns it to BackendSystem.API. It
 * ends with OnSuccess; every failure goes to OnError, which Initialize wires to logging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.Logging;
using NORLAFEN.Gamespark;
using NORLAFEN.Venus.Backend;

using GameSparks;
using GameSparks.Core;


namespace NORLAFEN.Venus.Backend
{
    public class GamesparkBootstrapExecutor : IGamesparkExecutor
    {
        /// <summary>
        /// Only _pendingActions is shared across callers and guarded by its lock. _currentActions
        /// is touched only inside ProcessActions.
        /// </summary>
        List<System.Action> _pendingActions = new List<System.Action>();
        List<System.Action> _currentActions = new List<System.Action>();

        public GamesparkBootstrapExecutor()
        {
        }

        void IGamesparkExecutor.ExecuteOnMainThread(System.Action action)
        {
            // The lock lets actions be enqueued while ProcessActions is moving the queue.
            lock (_pendingActions)
            {
                _pendingActions.Add(action);
            }
        }

        public IEnumerator RunExecutor()
        {
            while (true)
            {
                ProcessActions();
                // Yields one frame between drains. The loop runs until the owning coroutine is
                // stopped.
                yield return null;
            }
        }

        protected void ProcessActions()
        {
            lock (_pendingActions)
            {
                // The queue is moved out under the lock and run outside it. An action can
                // therefore enqueue more work without blocking; that work runs on the next frame.
                if (_pendingActions.Count > 0)
                {
                    _currentActions.AddRange(_pendingActions);
                    _pendingActions.Clear();
                }
            }

            int count = _currentActions.Count;
            if (count == 0)
                return;

            for (int i = 0; i < count; ++i)
            {
                var action = _currentActions[i];
                if (action != null)
                {
                    // A throwing action is logged and the remaining actions in the batch still
                    // run.
                    try
                    {
                        action();
                    }
                    catch (System.Exception e)
                    {
                        NORLAFEN.Components.Logging.Log.GameSpark.LogException(e);
                    }
                }
            }

            // Clearing afterward leaves the list empty for the next frame's batch.
            _currentActions.Clear();
        }
    }

    [System.Serializable]
    [CreateAssetMenu(menuName = "Venus/Bootstrap/GamesparkBootstrapItem")]
    public class GamesparkBootstrapItem : BootstrapItem
    {
        //
        // Overrides
        //
        public override void Initialize(Bootstrap bootstrap)
        {
            base.Initialize(bootstrap);
            OnError.AddListener(LogOnError);

            var executor = new GamesparkBootstrapExecutor();
            Bootstrap.StartCoroutine(executor.RunExecutor());

            // Clearing _config forces the first Refresh to look up the endpoint. A null _api makes
            // the next platform check build one.
            _api = null;
            _config = null;
            _executor = executor;
            _storage = new GamesparkUserprefsStorage();
        }

        public override void Refresh(bool isHardRefresh)
        {
            base.Refresh(isHardRefresh);

            // Refresh cannot pick an endpoint without the manifest item, so it reports an error
            // and stops.
            var manifestBootstrap = Bootstrap.GetBootstrapItem<ManifestBootstrapItem>();
            if (manifestBootstrap == null)
            {
                OnError.Invoke(this, "Unable to check for retired build, no ManifestBootstrapItem was configured");
                return;
            }

            var manifest = manifestBootstrap.Manifest;
            bool mustReinitializeSDK = false;

            // A changed manifest may point at another endpoint, so the cached config is dropped
            // and the SDK is forced to initialise again.
            if (manifestBootstrap.HasChanged)
            {
                _config = null;
                mustReinitializeSDK = true;
            }

            if (_config == null)
            {
                // An unknown endpoint name yields null and leaves _config unset. The stage maps
                // Preview to Preview and anything else to Live.
                var endpointConfig = GetEndpointConfig(manifest.Endpoint);
                if (endpointConfig != null)
                {
                    _config = new GamesparkConfig()
                    {
                        ApiKey = endpointConfig.ApiKey,
                        ApiStage = endpointConfig.ApiStage == GamesparkEndpointConfig.Stage.Preview ? GamesparkConfig.Stage.Preview : GamesparkConfig.Stage.Live,
                        ApiCredential = endpointConfig.ApiCredential,
                        ApiSecret = endpointConfig.ApiSecret
                    };
                }
            }

            // With no config, no coroutine starts, so OnSuccess is not raised on this refresh.
            if (_config == null)
            {
                OnError.Invoke(this, string.Format("GamesparkConfig is invalid, please check manifest or crendential configuration for endpoint: {0}", manifest.Endpoint));
                return;
            }

            Bootstrap.StartCoroutine(EnsureGamesparksPlatformAvailable(mustReinitializeSDK));
        }

        IEnumerator EnsureGamesparksPlatformAvailable(bool forceReinitialize)
        {
            // The API is rebuilt whenever the SDK is initialised, so it never keeps listeners from
            // a replaced platform.
            bool mustInitializeSDK = GS.GSPlatform == null || forceReinitialize;
            bool mustInitializeAPI = _api == null || mustInitializeSDK;

            if (GamesparkWebsocketProxyOverride.IsEnabled)
            {
                Log.Bootstrap.LogFormat("Using gamespark websocket proxy!");
                GameSparksWebSocket.Proxy = GamesparkWebsocketProxyOverride.Endpoint;
            }
            
            try
            {
                if (mustInitializeSDK)
                {
                    // _config.Value is read here because Refresh only starts this coroutine after
                    // _config is non-null.
                    GS.Initialise(new GamesparkPlatform(_config.Value, GamesparkEnvironment.GatherFromSystem(), _executor, _storage, Application.persistentDataPath));
                    HasChanged = true;
                }
                else
                {
                    GS.Reconnect();
                }
            }
            catch (System.Exception e)
            {
                OnError.Invoke(this, string.Format("Exception while communicating with GameSparks: {0}", e.Message));
                yield break;
            }

            // Polls once per frame until GS.Available becomes true.
            while (!GS.Available)
            {
                yield return null;
            }

            if (mustInitializeAPI)
            {
                // The old API is unregistered first so its handlers stop receiving SDK events.
                if (_api != null)
                {
                    _api.UnregisterListeners();
                    _api = null;
                }

                // The Bootstrap serves as the coroutine handler on which the API runs its
                // processes.
                _api = new GamesparkBackendAPI(Bootstrap);
                _api.RegisterListeners();

                BackendSystem.API = _api;
                HasChanged = true;
            }

            OnSuccess.Invoke(this);
        }

        GamesparkEndpointConfig GetEndpointConfig(string endpointName)
        {
            // Returns the first endpoint whose name matches exactly, or null if none does.
            foreach (var endpoint in _endpointConfigs)
            {
                if (string.Equals(endpoint.Name, endpointName))
                    return endpoint;
            }

            return null;
        }

        void LogOnError(BootstrapItem item, string message)
        {
            Log.Bootstrap.LogErrorFormat(message);
        }

        //
        // Fields
        //
        [SerializeField]
        GamesparkEndpointConfig[] _endpointConfigs;

        GamesparkBackendAPI _api;
        GamesparkConfig? _config;

        IGamesparkExecutor _executor;
        IGamesparkStorage _storage;
    }
}
