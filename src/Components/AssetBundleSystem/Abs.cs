using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using NORLAFEN.Components.Events;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.AssetBundleSystem
{
    [PrefabPath("Abs")]
    [ExecuteInEditMode]
    public class Abs : SingletonMonoBehaviour<Abs>, IAssetBundleSystemHidden
    {
        #region Classes

        #endregion


        #region Constants
    
        private const string OnInitializedFailedSuggestions =
            "* Ensure AssetBundles are built to proper directory for {0}\n" +
            "* Ensure your choice of AssetBundleDeliveryMode. Currently={1}\n";
        
        public const string ErrorMessage_IsAssetBundleCached_IsNotCached =
            "Abs.Instance.IsAssetBundleCached({0})==false so cannot be removed from cache. " +
            "Must first load the AssetBundle into the cache.";

        public const string ErrorMessage_IsAssetBundleCached_IsDownloaded =
            "Abs.Instance.IsAssetBundleDownloaded({0})==true so cannot be removed from cache. " +
            "Must first call Abs.Instance.UnloadAssetBundle({0}).";
        
        public const string ErrorMessage_ClearCache_AreAnyAssetBundlesDownloaded =
            "Abs.Instance.AreAnyAssetBundlesDownloaded()==true so cannot clear cache. " +
            "Must first call Abs.Instance.UnloadAssetBundle(assetBundleName) first.";
        
        #endregion


        #region Enums

        #endregion


        #region Events

        #endregion


        #region Fields

        [HideInInspector] public CountableUnityEvent OnInitialized = new CountableUnityEvent(true);
        [HideInInspector] public CountableUnityEvent<string> OnInitializeFailed = new CountableUnityEvent<string>();
        
        [SerializeField] private AbsBuildConfig _absBuildConfig;
        [SerializeField] private AbsRuntimeConfig _absRuntimeConfig;

        private bool _isInitializing;
        private bool _isInitialized;

        private readonly AbsPreloader _absPreloader;

        #endregion


        #region MonoBehaviour Methods
        
        public Abs()
        {
            _absPreloader = new AbsPreloader(this);
        }

        protected override void SubclassInitialize()
        {
            DontDestroyOnLoad(gameObject);
        }
        
        #endregion


        #region IHide Context

        #endregion
        
        
        #region Methods

        public void Initialize(AbsRuntimeConfig overrideRuntimeConfig = null, bool isListeningRequired = true)
        {
            if (_isInitialized)
            {
                return;
            }

            StartCoroutine(Initialize_Coroutine(overrideRuntimeConfig, isListeningRequired));
        }
        
        private System.Collections.IEnumerator Initialize_Coroutine(AbsRuntimeConfig absRuntimeConfig = null, bool isListeningRequired = true)
        {
            if (_isInitialized)
            {
                yield break;
            }

            _isInitializing = true;

            BetterStreamingAssets.Initialize();
            
            if (_absBuildConfig == null)
            {
                throw new System.MissingFieldException("Nullref. Must set _absBuildConfig through Abs.cs Prefab.");
            }
            
            if (_absRuntimeConfig == null)
            {
                throw new System.MissingFieldException("Nullref. Must set _absRuntimeConfig through Abs.cs Prefab.");
            }

            if (absRuntimeConfig != null)
            {
                AbsRuntimeConfig = absRuntimeConfig;
            }
            else
            {
                AbsRuntimeConfig = _absRuntimeConfig;
            }

            if (!isListeningRequired)
            {
                if (OnInitialized.ListenerCount > 0)
                {
                    Log.AssetBundleSystem.LogWarningFormat(
                        "Recreating OnInitialized event. {0} listener(s) will be lost.", OnInitialized.ListenerCount);
                }
                
                OnInitialized = new CountableUnityEvent(isListeningRequired);
            }

            while (!IsCacheReady())
            {
                yield return null;
            }

            string errorReasons = string.Empty;
            
            var mainRequest = AssetBundleManager.Initialize(false);
            if (mainRequest != null)
            {
                yield return StartCoroutine(mainRequest);

                _isInitialized = mainRequest.IsSuccess();

                if (mainRequest.HasDownloadingError)
                {
                    errorReasons +=
                        $"* mainRequest Load Attempt #1 made with forceManifestFromStreaming={mainRequest.ForceManifestFromStreaming}, error={mainRequest.DownloadingError}\n";
                }
                else
                {
                    Log.AssetBundleSystem.LogFormat(LogLevel.Info, "Manifest mainRequest.IsSuccess={0}", mainRequest.IsSuccess());
                }
            }
            else
            {
                _isInitialized = true;
            }

            if (!_isInitialized)
            {
                var fallbackRequest = AssetBundleManager.Initialize(true);
                if (fallbackRequest != null)
                {
                    yield return StartCoroutine(fallbackRequest);

                    if (!fallbackRequest.IsSuccess())
                    {
                        errorReasons += $"* fallbackRequest Load Attempt #1 made with forceManifestFromStreaming=" +
                                        $"{fallbackRequest.ForceManifestFromStreaming}, " +
                                        $"error={fallbackRequest.DownloadingError}\n";
                    }

                    _isInitialized = fallbackRequest.IsSuccess();
                }
                else
                {
                    _isInitialized = true;
                }
            }

            _isInitializing = false;

            if (_isInitialized)
            {
                try
                {
                    OnInitialized.Invoke();
                }
                catch (ListenerRequiredException)
                {
                    throw new ListenerRequiredException(
                        "Must call Abs.Instance.OnInitialized.AddListener() before calling " +
                        "Abs.Instance.Initialize(false). ");
                }
            }
            else
            {
                string format = string.Format(
                    OnInitializedFailedSuggestions, AssetBundleManager.GetCurrentPlatform(),
                    ((IAssetBundleSystemHidden)this).AssetBundleDeliveryMode);

                string errorMessage = string.Format("{0}.Initialize() Failed...\n\nSuggestions...\n\n{1}\n" +
                                                    "errorReasons...\n\n{2} \n", GetType().Name, format,
                                                    errorReasons);


                if (OnInitializeFailed.ListenerCount == 0)
                {
                    throw new System.Exception(errorMessage);
                }
                else
                {
                    OnInitializeFailed.Invoke(errorMessage);
                }
            }
        }

        public bool IsInitializing => _isInitializing;

        public bool IsInitialized
        {
            get { return _isInitialized; }
            set { _isInitialized = value; }
        }

        public AbsBuildConfig AbsBuildConfig => _absBuildConfig;
        
        public AbsRuntimeConfig AbsRuntimeConfig
        {
            get
            {
                return _absRuntimeConfig;
            }
            private set
            {
                if (_absRuntimeConfig != value)
                {
                    _absRuntimeConfig = value;
                }
                
                if (((IAssetBundleSystemHidden) this).AssetBundleDeliveryMode == AssetBundleDeliveryMode.RemoteServer)
                {
                    AssetBundleManager.BaseDownloadingURL = _absRuntimeConfig.SourceAssetBundleUrl;
                    AssetBundleManager.WWWRequestTimeout = _absRuntimeConfig.WWWRequestTimeout;	
                }
            }
        }

        public List<string> ActiveVariants
        {
            get => AssetBundleManager.ActiveVariants.ToList();
            set => AssetBundleManager.ActiveVariants = value.ToArray();
        }

        public AbsPreloader AbsPreloader => _absPreloader;

        public AbsBatchRequest DownloadAllRequiredAssetBundles()
        {
            return _absPreloader.DownloadAllRequiredAssetBundles();
        }

        public int RequiredAssetBundleCount => _absPreloader.RequiredAssetBundleCount;

        public int ShippedAssetBundleCount => _absPreloader.ShippedAssetBundleCount;

        public bool UnloadAllRequiredAssetBundles()
        {
            return _absPreloader.UnloadAllRequiredAssetBundles();
        }

        public AbsRequest LoadAssetAsync(AssetBundleReference abr)
        {
            return LoadAssetAsync(abr.AssetBundleName, abr.AssetName, abr.AssetType);
        }
        
        public AbsRequest LoadAssetAsync<T>(string assetBundleName, string assetName) where T : Object
        {
            return LoadAssetAsync(assetBundleName, assetName, typeof(T));
        }

        public AbsRequest LoadAssetAsync(string assetBundleName, string assetName, System.Type type)
        {
            var mode = ((IAssetBundleSystemHidden)this).AssetBundleDeliveryMode;

            if (!CheckInitialized())
            {
                return null;
            }

            var assetType = type.IsSubclassOf(typeof(Component)) ? typeof(GameObject) : type;

            var request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, assetType, false);
            if (request == null)
            {
                return null;
            }
            
            var absRequest = new AbsRequest(request, assetBundleName, assetName);
            StartCoroutine(ProcessAbsRequest_Coroutine(absRequest));

            return absRequest;
        }

        public AbsRequest LoadAssetAsyncInSimulation(string assetBundleName, string assetName, System.Type type)
        {
            var request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, type, true);
            var absRequest = new AbsRequest(request, assetBundleName, assetName);

            StartCoroutine(ProcessAbsRequest_Coroutine(absRequest));
            return absRequest;
        }

        public AbsRequest LoadAssetBundleAsync(string assetBundleName)
        {
            if (!CheckInitialized())
            {
                return null;
            }
            
            var assetBundleRequestOperation = AssetBundleManager.LoadAssetBundleAsync(assetBundleName);
            var absRequest = new AbsRequest(assetBundleRequestOperation, assetBundleName);
            StartCoroutine(ProcessAbsRequest_Coroutine(absRequest));

            return absRequest;
        }

        public List<string> GetAllAssetBundleNames()
        {
            // # :  Explained at GetAllAssetBundlesWithVariant()
            return AssetBundleManager.GetAllAssetBundles();
        }

        public List<string> GetAllAssetBundlesWithVariant()
        {
            if (!CheckInitialized())
            {
                return null;
            }
            
            // # : AssetBundleDeliveryMode.SimulateInEditor
            //
            // AssetDatabase.GetAllAssetBundleNames()
            // If the AssetBundles are built with variants and are active with an appropriate variant 
            // (AssetBundleManager.ActiveVariants), 
            // this method WILL RETURN the AssetBundle WITH the variant appended. 
            // If the AssetBundles are built with variants and are active with a wrong variant or with no variant, 
            // this method WILL NOT RETURN the AssetBundle.
            
            // # : AssetBundleDeliveryMode.LocalServer
            // AssetBundleManager.GetAllAssetBundlesWithVariant()
            // Will contain all asset bundles that are currently loaded
 
            // # : AssetBundleDeliveryMode.RemoteServer
            // AssetBundleManager.GetAllAssetBundlesWithVariant()
            // Will contain all asset bundles that are currently loaded
            
            // So in all cases, we just want to build a list based off of AssetBundle#, since the variant cannot
            // otherwise be known. We work around the problem by having the AssetBundleMetaItem data respond to both
            // the Abc.cs::AssetBundleName and Abc.cs::AssetBundleNameWithVariant. 
            return AssetBundleManager.GetAllAssetBundlesWithVariant().ToList();
        }

        public bool ClearCache()
        {
            if (!IsCacheReady())
            {
                return false;
            }

            return Caching.ClearCache();
        }

        public bool IsCacheReady()
        {
            return Caching.ready;
        }

        public long CacheSpaceFree()
        {
            if (!IsCacheReady())
            {
                return -1;
            }

            return Caching.currentCacheForWriting.spaceFree;
        }

        public long CacheSpaceOccupied()
        {
            if (!IsCacheReady())
            {
                return -1;
            }
            
            return Caching.currentCacheForWriting.spaceOccupied;
        }

        public bool IsAssetBundleCached(string assetBundleName)
        {
            if (!CheckInitialized())
            {
                return false;
            }

            return AssetBundleManager.IsAssetBundleCached(assetBundleName);
        }

        public bool RemoveAssetBundleFromCache(string assetBundleName, bool removeDependencies = false)
        {
            if (!CheckInitialized())
            {
                return false;
            }
            
            if (!IsAssetBundleCached(assetBundleName))
            {
                Log.AssetBundleSystem.LogErrorFormat(ErrorMessage_IsAssetBundleCached_IsNotCached, assetBundleName);
                return false;
            }
                
            if (IsAssetBundleDownloaded(assetBundleName))
            {
                Log.AssetBundleSystem.LogErrorFormat(ErrorMessage_IsAssetBundleCached_IsDownloaded, assetBundleName);
                return false;
            }

            return AssetBundleManager.RemoveAssetBundleFromCache(assetBundleName, removeDependencies);
        }

        /// <summary>
        /// Checks if the AssetBundle was downloaded, indicating that we have a reference to it. If so, 
        /// you may not be able to remove it from cache unless you first call UnloadAssetBundle(assetBundleName).
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <returns></returns>
        public bool IsAssetBundleDownloaded(string assetBundleName)
        {
            if (!CheckInitialized())
            {
                return false;
            }
            
            return AssetBundleManager.IsAssetBundleDownloaded(assetBundleName);
        }

        public bool AreAnyAssetBundlesDownloaded()
        {
            var requiredAssetBundles = (GetAllAssetBundleNames());

            foreach (var assetBundleName in requiredAssetBundles)
            {
                if (IsAssetBundleDownloaded(assetBundleName))
                {
                    return true;
                }
            }
            
            return false;
        }

        public bool IsAssetBundleInStreamingAssets(string assetBundleName)
        {
            if (!CheckInitialized())
            {
                return false;
            }
            
            return AssetBundleManager.IsAssetBundleInStreamingAssets(assetBundleName, true);
        }

        public bool IsAssetBundleVariant(string assetBundleName)
        {
            if (!CheckInitialized())
            {
                return false;
            }

            return AssetBundleManager.GetAllAssetBundlesWithVariant().Contains(assetBundleName);
        }

        public AbsRequest LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            var request = AssetBundleManager.LoadLevelAsync(assetBundleName, levelName, isAdditive);
            var absRequest = new AbsRequest(request, assetBundleName, levelName);
            StartCoroutine(ProcessAbsRequest_Coroutine(absRequest));
            return absRequest;
        }

        public bool UnloadAssetBundle(string assetBundleName, bool forceUnloadBundle = false, 
            bool forceUnloadDependencies = false)
        {
            if (!CheckInitialized())
            {
                return false;
            }

            return HasLoadedAssetBundle(assetBundleName) &&
                   AssetBundleManager.UnloadAssetBundle(assetBundleName, forceUnloadBundle, forceUnloadDependencies);
        }

        public int GetAssetBundleDependencyCount(string assetBundleName)
        {
            return AssetBundleManager.GetAllDependenciesCount(assetBundleName);
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return AssetBundleManager.GetAllDependencies(assetBundleName);
        }

        public int GetAssetBundleReferenceCount(string assetBundleName)
        {
            var isAssetBundleLoaded = Instance.HasLoadedAssetBundle(assetBundleName);
            if (isAssetBundleLoaded)
            {
                var loadedBundle = Instance.GetLoadedAssetBundle(assetBundleName);
                return loadedBundle.ReferenceCount;
            }

            return 0;
        }

        public bool HasLoadedAssetBundle(string assetBundleName)
        {
            if (!CheckInitialized())
            {
                return false;
            }
            
            var loadedAssetBundle = GetLoadedAssetBundle(assetBundleName);
            return loadedAssetBundle != null;
        }
        
        public LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName)
        {
            if (!CheckInitialized())
            {
                return null;
            }

            string assetBundleNameResult = string.Empty;
            var loadedAssetBundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out assetBundleNameResult);

            return loadedAssetBundle;
        }
        
        public AbsLog GetAssetBundleSystemLog()
        {
            return new AbsLog();
        }

        private bool CheckInitialized()
        {
            if (!IsInitialized)
            {
                throw new System.Exception(string.Format("IsInitialized={0} not allowed.", IsInitialized));
            }

            return true;
        }
        
        private System.Collections.IEnumerator ProcessAbsRequest_Coroutine(
            AbsRequest absRequest)
        {
            yield return new WaitForEndOfFrame();
            yield return absRequest;
            // Done!
        }

        #endregion


        #region IAssetBundleSystemHidden Methods

        void IAssetBundleSystemHidden.SetAbsBuildConfig(AbsBuildConfig config)
        {
            _absBuildConfig = config;
        }

        AbsRuntimeConfig IAssetBundleSystemHidden.GetAbsRuntimeConfig()
        {
            return _absRuntimeConfig;
        }
        
        AssetBundleLoadAssetOperation IAssetBundleSystemHidden.LoadAssetBundleAsync(string assetBundleName)
        {
            return AssetBundleManager.LoadAssetAsync(assetBundleName, AssetBundleManager.EmptyAssetName,
                AssetBundleManager.EmptyAssetType, false);
        }

        void IAssetBundleSystemHidden.SetAssetBundleDeliveryModeOverride(AssetBundleDeliveryMode assetBundleDeliveryModeOverride)
        {
        }
        
        AssetBundleDeliveryMode IAssetBundleSystemHidden.AssetBundleDeliveryMode
        {
            get
            {
                var isEditor = false;
                #if UNITY_EDITOR
                    isEditor = true;
                #endif

                if (isEditor)
                {
                    return AssetBundleDeliveryMode.SimulateInEditor;
                }

                var isLocalServerMode = false;
                if (isLocalServerMode)
                {
                    return AssetBundleDeliveryMode.LocalServer;
                }

                return AssetBundleDeliveryMode.RemoteServer;
            }
        }
        #endregion
    }
}
