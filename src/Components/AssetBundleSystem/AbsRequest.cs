/*
 * Wraps another AssetBundleLoadOperation, passes Update, IsDone and Progress through to it, and
 * turns its results into one-shot OnSuccess and OnError events plus OnProgress notifications.
 * Errors come from three sources: an empty bundle or asset name, an exception thrown by the inner
 * operation, or the DownloadingError of an AssetBundleLoadAssetOperationFull. Any error makes
 * IsDone report true. Success is latched only once the request is done and the inner operation
 * reports success. After that, GetAsset and GetBundledAssetInstance read from the inner operation,
 * while GetAllAssets reads from Abs.Instance's table of loaded bundles.
 */
using AssetBundles;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.AssetBundleSystem
{
    public class AbsRequestEvent : UnityEvent<AbsRequest>
    { }

    public class AbsRequest : AssetBundleLoadOperation
    {
        /// <summary>
        /// Remembers the progress last sent by the done listener, so OnProgress fires from that
        /// listener only on a change, plus once for the first unknown value.
        /// </summary>
        private float _lastProgress = AssetBundleLoadOperation.UnknownProgress;
        
        private bool _hasShownUnknownProgress = false;
        /// <summary>
        /// These latches make OnSuccess and OnError each fire at most once per request.
        /// </summary>
        private bool _hasInvokedOnSuccess = false;
        private bool _hasInvokedOnError = false;

        private AssetBundleLoadOperation _assetBundleLoadOperation;

        private string _assetBundleName;
        private string _assetName;
        private bool _isSuccess;

        /// <summary>
        /// A listener added after construction never sees OnStart, because Init invokes it inside
        /// the constructor.
        /// </summary>
        public AbsRequestEvent OnStart = new AbsRequestEvent();
        public AbsRequestEvent OnProgress = new AbsRequestEvent();
        public AbsRequestEvent OnSuccess = new AbsRequestEvent();
        public AbsRequestEvent OnError = new AbsRequestEvent();
        
        public AbsRequest(AssetBundleLoadOperation assetBundleLoadOperation, string assetBundleName, string assetName)
        {
            Init(assetBundleLoadOperation, assetBundleName, assetName);
        }

        public AbsRequest(AssetBundleLoadOperation assetBundleLoadOperation, string assetBundleName)
        {
            Init(assetBundleLoadOperation, assetBundleName, AssetBundleManager.EmptyAssetName);
		}

        public override float Progress
        {
            get { return (_assetBundleLoadOperation == null) ? (IsSuccess() ? CompleteProgress : UnknownProgress)
                                                             : _assetBundleLoadOperation.Progress; }
        }

        public string AssetBundleName { get { return _assetBundleName; } }
        public string AssetName { get { return _assetName; } }

        public override bool IsSuccess() { return _isSuccess; }

        /// <summary>
        /// A message set explicitly wins. Otherwise a download error from an
        /// AssetBundleLoadAssetOperationFull is reported, and any other operation type gives an
        /// empty string, which callers treat as no error.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    return _errorMessage;
                }

                var assetBundleLoadAssetOperationFull = _assetBundleLoadOperation as AssetBundleLoadAssetOperationFull;
                if (assetBundleLoadAssetOperationFull != null)
                {
                    return assetBundleLoadAssetOperationFull.DownloadingError;
                }

                return string.Empty;
            }
            private set
            {
                _errorMessage = value;
            }
        }
        private string _errorMessage = string.Empty;

        private void Init(AssetBundleLoadOperation assetBundleLoadOperation, string assetBundleName, string assetName)
        {
            // The operation must not be null, since a listener is attached to it at once.
            _assetBundleLoadOperation = assetBundleLoadOperation;
            // Relays the inner operation's done event through this request's own OnIsDone, then
            // sends OnProgress if progress changed or unknown progress has not been shown yet.
            // Example: the first done at Progress 1 with _lastProgress unknown fires and stores 1;
            // a second done at 1 does not fire.
            _assetBundleLoadOperation.OnIsDone.AddListener(() =>
            {
                OnIsDone.Invoke();

                if ((_lastProgress == AssetBundleLoadOperation.UnknownProgress && !_hasShownUnknownProgress) ||
                      _lastProgress != Progress)
                {
                    _hasShownUnknownProgress = true;
                    OnProgress.Invoke(this);
                    _lastProgress = Progress;
                }
            });

            _assetBundleName = assetBundleName;
            _assetName = assetName;

            OnStart.Invoke(this);
        }

        /// <summary>
        /// Each call runs the full IsDone check, so it can fire pending OnError or OnSuccess
        /// events.
        /// </summary>
        public bool MoveNext()
        {
            return IsDone();
        }

        public void Reset()
        {
            _assetBundleLoadOperation.Reset();
        }

        /// <summary>
        /// An exception from the inner Update is logged, stored as ErrorMessage and reported
        /// through OnError, and the result stays false. OnProgress fires on every call, and success
        /// is checked only when the inner Update returned true.
        /// </summary>
        public override bool Update()
        {
            var result = false;
            try
            {
               result = _assetBundleLoadOperation.Update();
            }
            catch (System.Exception exception)
            {
                Logging.Log.AssetBundleSystem.LogErrorFormat("{0}", exception.Message);
                ErrorMessage = exception.Message;
                CheckOnError(result);
            }

            OnProgress.Invoke(this);
            CheckOnSuccess(result);
            return result;
        }

        /// <summary>
        /// Name and message errors are checked first, and if one exists the inner operation is not
        /// asked. An exception from the inner IsDone is stored and ends the request, but its
        /// OnError fires only on the next IsDone call, when CheckOnError finds the stored message.
        /// </summary>
        public override bool IsDone()
        {
            var result = false; 
            result = CheckOnError(result);
            if(!result)
            {
                try
                {
                    result = (_assetBundleLoadOperation != null && _assetBundleLoadOperation.IsDone());
                }
                catch (System.Exception exception)
                {
                    Logging.Log.AssetBundleSystem.LogErrorFormat("{0}", exception.Message);
                    ErrorMessage = exception.Message;
                    result = true;
                }
            }
            CheckOnSuccess(result);
            return result;
        }

        private void CheckOnSuccess(bool isDone)
        {
            if (isDone && !_hasInvokedOnSuccess)
            {
                // If the inner operation has not succeeded, nothing is latched, so later calls
                // check again.
                _isSuccess = (_assetBundleLoadOperation != null && _assetBundleLoadOperation.IsSuccess());
                if (_isSuccess)
                {
                    _hasInvokedOnSuccess = true;
                    try
                    {
                        _isSuccess = _assetBundleLoadOperation.IsSuccess();
                    }
                    catch (System.Exception exception)
                    {
                        Logging.Log.AssetBundleSystem.LogErrorFormat("{0}", exception.Message);
                    }
                    OnSuccess.Invoke(this);
                }
			}
        }
        
        /// <summary>
        /// The asset-name check runs second, so its message overwrites the bundle-name one when
        /// both names are empty. Any non-empty ErrorMessage, including a download error read
        /// through the property, fires OnError once and forces the returned done flag to true.
        /// </summary>
        private bool CheckOnError(bool isDone)
        {
            if (!_hasInvokedOnError)
            {
                if(string.IsNullOrEmpty(_assetBundleName))
                {
                    ErrorMessage = new System.ArgumentException("assetBundleName must not be NullOrEmpty.").ToString();
                }

                if (string.IsNullOrEmpty(_assetName))
                {
                    ErrorMessage = new System.ArgumentException("_assetName must not be NullOrEmpty.").ToString();
                }

                if(!string.IsNullOrEmpty(ErrorMessage))
                {
                    _hasInvokedOnError = true;
                    isDone = true;
                    OnError.Invoke(this);
                }
            }

            return isDone;
        }

        /// <summary>
        /// Re-runs IsDone and IsSuccess, so calling it can fire pending events. A single typed
        /// asset is supported only when the inner operation is an AssetBundleLoadAssetOperation.
        /// </summary>
        public T GetAsset<T>() where T : Object
        {
            if (!IsDone())
            {
                throw new System.Exception(
                    "Failed to load external resources. Cannot call GetAsset() if IsDone()==false.");
            }

            if (!IsSuccess())
            {
                throw new System.Exception(
                    "Failed to load external resources. Cannot call GetAsset() if IsSuccess()==false.");
            }

            var assetBundleLoadAssetOperation = _assetBundleLoadOperation as AssetBundleLoadAssetOperation;
            if(assetBundleLoadAssetOperation == null)
            {
                throw new System.Exception(string.Format("Failed to load external resources. " +
                                                         "GetAsset<T>() not supported for operations of type {0}",
                                                         _assetBundleLoadOperation.GetType()));
            }

            return assetBundleLoadAssetOperation.GetAsset<T>();
        }

        /// <summary>
        /// Checks the bundle name before loading, and throws if GetAsset&lt;T&gt; returns null.
        /// </summary>
        public BundledAssetInstance<T> GetBundledAssetInstance<T>() where T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(AssetBundleName))
            {
                throw new UnityEngine.MissingReferenceException(string.Format("Failed to load external resources. " +
                                                                               "GetBundledAssetInstance<T>() can only be called if AssetBundleName exists. " +
                                                                               "AssetBundleName={0}",
                                                                               AssetBundleName));
            }

            var asset = this.GetAsset<T>();

            if (asset == null)
            {
                throw new UnityEngine.MissingReferenceException(string.Format("Failed to load external resources. " +
                                                                               "GetBundledAssetInstance<T>() can only be called if GetAsset<T>() != null. " +
                                                                               "GetAsset<T>()={0}", asset));
            }

            return new BundledAssetInstance<T>(AssetBundleName, AssetName, asset);
        }

        /// <summary>
        /// The GetAllAssets overloads skip the inner operation and IsDone/IsSuccess. They load
        /// every asset from the bundle that Abs.Instance has registered under AssetBundleName, and
        /// throw if that bundle is not loaded.
        /// </summary>
        public Object[] GetAllAssets()
        {
            return GetLoadedAssetBundle().m_AssetBundle.LoadAllAssets();
        }

        public T[] GetAllAssets<T>() where T : Object
        {
            return GetLoadedAssetBundle().m_AssetBundle.LoadAllAssets<T>();
        }

        public Object[] GetAllAssets(System.Type type)
        {
            return GetLoadedAssetBundle().m_AssetBundle.LoadAllAssets(type);
        }

        private bool HasLoadedAssetBundle()
        {
            return Abs.Instance.HasLoadedAssetBundle(AssetBundleName);
        }
        
        private LoadedAssetBundle GetLoadedAssetBundle()
        {
            if(!HasLoadedAssetBundle())
            {
                throw new System.Exception(string.Format("Failed to load external resources. " +
                                                         "Cannot call GetLoadedAssetBundle() if HasLoadedAssetBundle({0})==false.",
                                                         AssetBundleName));
            }
            return Abs.Instance.GetLoadedAssetBundle(AssetBundleName);
        }
    }
}
