using System;
using Facebook.Unity;
using NORLAFEN.Common;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.Backend;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Signs the player in to Facebook and hands the access token to the game server: to sign in with it, or to
    /// connect it to the signed-in account.
    /// </summary>
    public class FacebookProvider : SingletonMonoBehaviour<FacebookProvider>
    {
        public enum ConflictChoiceType
        {
            Cancel,
            SwitchAccount
        }

        private static readonly string[] ReadPermissions = { "public_profile", "user_friends" };

        public void Initialize()
        {
            if (!FB.IsInitialized)
            {
                FB.Init(() => Log.Meta.LogFormat("Facebook initialized"));
            }
        }

        public Promise<AuthenticationResult, Error> AuthenticateWithFacebook()
        {
            return LogInAnd(BackendSystem.API.AuthenticateWithFacebook);
        }

        public Promise<None, Error> ConnectToFacebook()
        {
            return LogInAnd(BackendSystem.API.ConnectToFacebook);
        }

        private Promise<V, Error> LogInAnd<V>(Func<string, Promise<V, Error>> backendCall)
        {
            Deferred<V, Error> deferred = new Deferred<V, Error>();

            FB.LogInWithReadPermissions(ReadPermissions, result =>
            {
                if (result.AccessToken == null)
                {
                    Log.Meta.LogWarningFormat("Facebook sign-in failed: {0}", result.Error);
                    deferred.Reject(Error.FacebookAccessTokenInvalid);
                    return;
                }

                backendCall(result.AccessToken.TokenString).Then(promise =>
                {
                    if (promise.Rejected)
                    {
                        deferred.Reject(promise.Error);
                    }
                    else
                    {
                        deferred.Resolve(promise.Value);
                    }
                });
            });

            return deferred;
        }
    }
}
