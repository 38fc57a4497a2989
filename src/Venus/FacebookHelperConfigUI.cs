using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// What the screens need of Facebook: whether it can be used, whether the account is connected to it, and the
    /// connect itself.
    /// </summary>
    public class FacebookHelperConfigUI : MonoBehaviour
    {
        [SerializeField] private AccountSystem _accountSystem;

        public bool IsAvailable => Facebook.Unity.FB.IsInitialized;

        public bool IsConnected => _accountSystem.Account.IsFacebookConnected;

        /// <summary>Connects the account to the player's Facebook account; the account details are fetched again.</summary>
        public Promise<None, Error> Connect()
        {
            Promise<None, Error> promise = FacebookProvider.Instance.ConnectToFacebook();
            promise.Then(connect =>
            {
                if (connect.Resolved)
                {
                    _accountSystem.RefreshAccount();
                }
            });
            return promise;
        }
    }
}
