/*
 * A bootstrap step that loads the confirmation popup system and the meta system as assets,
 * refreshes every meta subsystem, then starts analytics. Refresh first requires a backend user and
 * an initialized asset bundle system, then runs the work as a coroutine on the owning Bootstrap.
 * Success is remembered per user ID, so a repeat refresh for the same user within the grace period
 * reports success at once, while a changed user forces the full sequence. A refresh timeout gets
 * one retry after the player confirms a popup, and every other failure goes to OnError, which also
 * logs it.
 */
using System;
using System.Collections;
using NORLAFEN.Common;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName="Venus/Bootstrap/MetaBootstrapItem")]
    public class MetaBootstrapItem : BootstrapItem
    {
        [Header("Systems")] 
        [SerializeField] private MetaSystemReference _metaSystemReference;
        [SerializeField] private ConfirmationPopupSystemReference _confirmationPopupSystemReference;
        
        /// <summary>
        /// These two fields gate the grace period. Initialize resets both, so the first refresh
        /// after initialization runs in full.
        /// </summary>
        private string _lastUserID;
        private DateTime _lastSuccessfulBootstrap;
        
        [Header("Caching")] 
        [SerializeField] private int _gracePeriodInMinutes = 5;
        
        public override void Initialize(Bootstrap bootstrap)
        {
            base.Initialize(bootstrap);

            _lastUserID = null;
            _lastSuccessfulBootstrap = DateTime.MinValue;
            
            OnError.AddListener(LogOnError);
        }

        public override void Refresh(bool isHardRefresh)
        {
            base.Refresh(isHardRefresh);
            
            if (!BackendSystem.API.HasUser)
            {
                // Both precondition failures report through OnError and return before the
                // coroutine starts, so the grace-period logic is never reached.
                OnError.Invoke(this, "MetaBootrapItem expects backend identity to be available");
                return;
            }

            if (!Abs.Instance.IsInitialized)
            {
                OnError.Invoke(this, "MetaBootrapItem expects AssetBundleSystem to be initialized");
                return;
            }
            
            Bootstrap.StartCoroutine(BootstrapMetaSystems());
        }

        private IEnumerator BootstrapMetaSystems()
        {
            if (_lastUserID != BackendSystem.API.UserID)
            {
                // A different user invalidates the previous success, so the full load runs even
                // inside the grace period.
                Log.Bootstrap.LogFormat("[BootstrapMetaSystem] UserID has changed: {0} -> {1}", _lastUserID, BackendSystem.API.UserID);
                // Reset grace period on user id change
                _lastSuccessfulBootstrap = DateTime.MinValue;
            }
            
            // If event is in grace period, don't do anything
            if (DateTime.UtcNow < _lastSuccessfulBootstrap.Add(TimeSpan.FromMinutes(_gracePeriodInMinutes)))
            {
                // On this path success is reported without setting HasChanged, unlike the full
                // path.
                OnSuccess.Invoke(this);
                yield break;
            }
            
            // Load confirmation popup system & meta systems
            var promisedSystems = new LoadAssetPromise<ConfirmationPopupSystem>()
            {
                Reference = _confirmationPopupSystemReference
            }.HandleAndReturn(Bootstrap);

            // The popup system is loaded first because the timeout branch needs it to show the
            // retry prompt.
            yield return new WaitForPromise(promisedSystems);
            
            if (promisedSystems.Rejected)
            {
                OnError.Invoke(this, string.Format("Unable to load confirmation popup system, error: {0}", promisedSystems.Error));
                yield break;
            }

            var promisedSystems2 = new LoadAssetPromise<MetaSystem>()
            {
                Reference =  _metaSystemReference
            }.HandleAndReturn(Bootstrap);
                
            yield return new WaitForPromise(promisedSystems2);

            if (promisedSystems2.Rejected)
            {
                OnError.Invoke(this, string.Format("Unable to load meta system, error: {0}", promisedSystems2.Error));
                yield break;
            }

            // Everything sets every defined bit, so every subsystem refresh in MetaSystem runs.
            var refreshSystemsPromise = promisedSystems2.Value.RefreshSystems
            (
                MetaSystem.RefreshConfig.Everything
            );
                
            yield return new WaitForPromise(refreshSystemsPromise);

            if (refreshSystemsPromise.Rejected)
            {
                // Only a timeout gets a second attempt. The coroutine waits until the OK popup
                // completes, then refreshes everything once more, and a second failure of any kind
                // is final.
                if (refreshSystemsPromise.Error == RefreshError.Timeout)
                {
                    yield return new WaitForPromise(
                        promisedSystems.Value.ShowPopup(FullConfirmationContext.PopupType.Ok, "FAILED REFRESHING SYSTEMS",
                            "Click OK to try again!", onDefaultAction: null));

                    var refreshSystemsPromise2 = promisedSystems2.Value.RefreshSystems(MetaSystem.RefreshConfig.Everything);
                    yield return new WaitForPromise(refreshSystemsPromise2);

                    if (refreshSystemsPromise2.Rejected)
                    {
                        OnError.Invoke(this, $"Unable to refresh meta systems, error was: {refreshSystemsPromise2.Error}");
                        yield break;
                    }
                }
                else
                {
                    OnError.Invoke(this, $"Unable to refresh meta systems, error was: {refreshSystemsPromise.Error}");
                    yield break;
                }
            }

            // Analytics start only after a successful refresh. The user ID and timestamp are
            // recorded afterwards, which opens the grace period for the next Refresh.
            promisedSystems2.Value.InitializeAnalitycsSystem();
            
            _lastUserID = BackendSystem.API.UserID;
            _lastSuccessfulBootstrap = DateTime.UtcNow;
            Log.Bootstrap.LogFormat("[BootstrapMetaSystem] UserID is now: {0}", _lastUserID);
            
            HasChanged = true;
            OnSuccess.Invoke(this);
        }

        private void LogOnError(BootstrapItem item, string message)
        {
            Log.Bootstrap.LogErrorFormat(message);
        }
    }
}
