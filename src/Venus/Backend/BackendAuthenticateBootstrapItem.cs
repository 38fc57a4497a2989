/*
 * Bootstrap step that ensures the backend has an authenticated user before startup continues.
 * Refresh succeeds at once if a user already exists. Otherwise, a coroutine on the bootstrap
 * either authenticates by device or loads and shows an authentication screen and waits for a
 * login. A PlayerPrefs flag records that an identity existed; on later launches it decides between
 * these two paths and whether an account-created event is sent.
 */
using System.Collections;
using UnityEngine;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.Analytics;

namespace NORLAFEN.Venus.Backend
{

[CreateAssetMenu(menuName = "Venus/Bootstrap/BackendAuthenticateBootstrapItem")]
public class BackendAuthenticateBootstrapItem : BootstrapItem
{
    #region Variables

    const string kHasHadIdentityKey = "has_had_identity";

    [SerializeField]
    ViewConfigReference _authScreenReference = default(ViewConfigReference);
    [SerializeField]
    bool _forceDeviceAuth = false;

    #endregion

    #region BoostrapItem Implementation
    public override void Initialize (Bootstrap bootstrap)
    {
        base.Initialize (bootstrap);
        // Errors raised by this item are written to the bootstrap log.
        OnError.AddListener (LogOnError);
    }

    public override void Refresh(bool isHardRefresh)
    {
        base.Refresh (isHardRefresh);

        if (BackendSystem.API.HasUser) {
            // Already authenticated
            OnSuccess.Invoke (this);
            return;
        }

        Bootstrap.StartCoroutine (ChangeToAuthSceneAndWaitForLogin());
    }

    IEnumerator ChangeToAuthSceneAndWaitForLogin ()
    {
        // The flag is 1 once an earlier run of this coroutine succeeded; a missing key counts as
        // 0.
        bool hasHadIdentity = (PlayerPrefs.GetInt (kHasHadIdentityKey, 0) == 1);
        // Device authentication is used on first launch or when forced; a rejected promise raises
        // OnError and ends the coroutine without setting the flag.
        if (_forceDeviceAuth || !hasHadIdentity) {
            var promise = BackendSystem.API.AuthenticateWithDevice();
            yield return new NORLAFEN.Common.WaitForPromise (promise);
            if (promise.Rejected) {
                OnError.Invoke(this, "Unable to log: " + promise.Error);
                yield break;
            }
        } else {
            // uiReady starts true, so the wait below depends on the screen only once it is shown;
            // the screen's callback sets it back to true.
            bool uiReady = true;

            var request = Abs.Instance.LoadAssetAsync (_authScreenReference);
            while (!request.IsDone()) {
                yield return null;
            }
            if (!request.IsSuccess()) {
                Debug.LogError ("Failed to load the \"" + _authScreenReference.AssetName + "\" asset from the \"" + _authScreenReference.AssetBundleName + "\" AssetBundle.");
                OnError.Invoke(this, "Unable to load the authentication screen: " + _authScreenReference.AssetName);
                yield break;
            } else {
                uiReady = false;
                NavigationContext context = new NavigationContext(request.GetBundledAssetInstance<ViewConfig>().Asset);
                context.Set<AccountContextState> (new AccountContextState () {
                    Callback = delegate{ uiReady = true; }
                });
                UIManager.Instance.NavigationManager.NavigateTo (context);
            }

            // Continues only when a user exists and the authentication UI has signalled completion
            // through its callback.
            while (!BackendSystem.API.HasUser || !uiReady) {
                yield return null;
            }

            // HACK: wait for two frames to let the UI complete its initialization
            // Otherwise we could be popping back to an UIState that wasn't initialized yet
            yield return null;
            yield return null;

            UIManager.Instance.NavigationManager.GoBack ();
        }

        Log.Bootstrap.LogFormat ("BackendAuthenticateBootstrapItem has identity: uid={0}", BackendSystem.API.UserID);

        // The account-created event depends only on the stored flag, so a forced device login on a
        // device that already had an identity sends none.
        if (!hasHadIdentity) {
            AnalyticsSystem.Instance.AccountCreated (NewAccountTypes.Guest);
        }

        // The identity flag and HasChanged are set before success is signalled.
        PlayerPrefs.SetInt (kHasHadIdentityKey, 1);
        HasChanged = true;
        OnSuccess.Invoke (this);
    }

    void LogOnError (BootstrapItem item, string message)
    {
        Log.Bootstrap.LogErrorFormat ("{0}", message);
    }

    #endregion
}

}
