/*
 * Implements IBackendAPI on top of GameSparks. Each public call creates a RunnableDeferred
 * process, fills its fields and hands it to Dispatch. Dispatch runs the process on the coroutine
 * handler and attaches a logging callback that also signs the user out on NotAuthenticated. The
 * current user ID comes from the platform at construction and is then tracked through
 * GS.GameSparksAuthenticated, which raises OnIdentityChanged only when the ID actually changes.
 * RegisterListeners must be called before identity updates arrive, and UnregisterListeners before
 * the instance is dropped; the bootstrap does both.
 */
using System;

using GameSparks.Core;
using GameSparks.Api;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

using NORLAFEN.Common;
using NORLAFEN.Gamespark;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkBackendAPI : IBackendAPI
    {
        //
        // Public Events
        //
        public event OnIdentityChangedHandler OnIdentityChanged;

        //
        // Properties
        //
        public bool HasUser { get { return _userID != null; } }
        /// <summary>
        /// The setter raises OnIdentityChanged on every assignment. Only OnGameSparksUserIDChanged
        /// assigns it, and only when the value differs.
        /// </summary>
        public string UserID
        {
            get { return _userID; }
            private set
            {
                _userID = value;

                if (OnIdentityChanged != null)
                    OnIdentityChanged(_userID);
            }
        }

        //
        // Constructors
        //
        public GamesparkBackendAPI(ICoroutineHandler handler)
        {
            _handler = handler;

            // Reads the existing session without raising OnIdentityChanged, because the field is
            // written directly. An empty platform user ID counts as no user, so HasUser is false.
            if (GS.Authenticated)
            {
                string userID = GS.GSPlatform.UserId;
                if (string.Equals(userID, string.Empty))
                    userID = null;
                _userID = userID;
            }
            else
            {
                _userID = null;
            }
        }

        public void WipeCurrentDeviceId()
        {
            // Assumes the platform was initialised as a GamesparkPlatform, as the bootstrap does.
            // Any other platform type makes the cast yield null.
            var gamesparkPlatform = GS.GSPlatform as GamesparkPlatform;
            gamesparkPlatform.GenerateNewDeviceId();
        }

        public void RegisterListeners()
        {
            GS.GameSparksAuthenticated += OnGameSparksUserIDChanged;
            GSMessageHandler._AllMessages += OnGameSparksAllMessages;
        }

        public void UnregisterListeners()
        {
            GS.GameSparksAuthenticated -= OnGameSparksUserIDChanged;
            GSMessageHandler._AllMessages -= OnGameSparksAllMessages;
        }

        //
        // Internals
        //
        private void OnGameSparksAllMessages(GSMessage message)
        {
            UnityEngine.Debug.Log("OnGameSparksAllMessages: " + message.JSONString);
        }

        private void OnGameSparksUserIDChanged(string newUserID)
        {
            // An empty string is normalised to null. Then one of three cases applies: null to an
            // ID is a login, an ID to null is a logout, and one ID to another is a switch. Equal
            // values, such as "a" to "a" or null to null, change nothing and raise no event.
            if (string.Equals(newUserID, string.Empty))
                newUserID = null;

            if (UserID == null && newUserID != null)
            {
                Log.GameSpark.LogFormat("User logged in, UserID is now: {0}", newUserID);
                UserID = newUserID;
            }
            else if (UserID != null && newUserID == null)
            {
                Log.GameSpark.LogFormat("User logged out, UserID is now: null (previously: {0})", UserID);
                UserID = null;
            }
            else if (!string.Equals(UserID, newUserID))
            {
                Log.GameSpark.LogFormat("User logged out, UserID is now: {0} (previously: {1})", newUserID, UserID);
                UserID = newUserID;
            }
        }

        /// <summary>
        /// HandleAndReturn starts the process on _handler and returns its promise, which is then
        /// wrapped with the default error handling.
        /// </summary>
        private Promise<T, Error> Dispatch<T>(RunnableDeferred<T, Error> deferred)
        {
            return WrapDefaultErrors(deferred.HandleAndReturn(_handler));
        }

        private Promise<T, Error> WrapDefaultErrors<T>(Promise<T, Error> promise)
        {
            // The callback only has side effects. The same promise is returned, so callers see the
            // process's own result or error.
            promise.Then((p) =>
            {
                if (p.Rejected)
                {
                    Log.GameSpark.LogErrorFormat("GamesparkBackendAPI recevied: {0} while dispatching: {1}", p.Error, p.GetType());
                    switch (p.Error)
                    {
                        // Routing through OnGameSparksUserIDChanged(null) clears UserID and raises
                        // OnIdentityChanged, but only if a user was set.
                        case NORLAFEN.Venus.Backend.Error.NotAuthenticated:
                            // the user is in a bad state, let's sign the user out
                            OnGameSparksUserIDChanged(null);
                            break;
                    }
                }
            });

            return promise;
        }

        //
        // GamesparkBackendAPI API
        //
        public Promise<AuthenticationResult, Error> RegisterWithCrendentials(string username, string password, string handle)
        {
            var process = new GamesparkCredentialsRegister();
            process.Username = username;
            process.Password = password;
            process.DisplayName = handle;
            return Dispatch(process);
        }

        public Promise<AuthenticationResult, Error> AuthenticateWithCredentials(string username, string password)
        {
            var process = new GamesparkCredentialsAuthenticator();
            process.Username = username;
            process.Password = password;
            return Dispatch(process);
        }

        public Promise<AuthenticationResult, Error> AuthenticateWithDevice()
        {
            var process = new GamesparkDeviceAuthenticator();
            return Dispatch(process);
        }

        public Promise<AuthenticationResult, Error> AuthenticateWithFacebook(string accessKey)
        {
            var process = new GamesparkFacebookAuthenticator();
            process.AccessKey = accessKey;
            return Dispatch(process);
        }

        public Promise<LogoutResult, Error> Logout()
        {
            var deferred = new Deferred<LogoutResult, Error>();

            // Logout settles synchronously and skips Dispatch. Rejecting for an unauthenticated
            // session therefore does not run the sign-out path in WrapDefaultErrors.
            if (!GS.Authenticated)
            {
                deferred.Reject(NORLAFEN.Venus.Backend.Error.NotAuthenticated);
            }
            else
            {
                try
                {
                    // UserID is cleared only after GS.Reset returns. If Reset throws, the user ID
                    // is kept and the promise rejects with Unknown.
                    GS.Reset();
                    OnGameSparksUserIDChanged(null);
                    deferred.Resolve(default(LogoutResult));
                }
                catch (Exception)
                {
                    deferred.Reject(NORLAFEN.Venus.Backend.Error.Unknown);
                }
            }

            return deferred.Promise;
        }

        //
        // Account API
        //
        public Promise<Config, Error> FetchConfig()
        {
            var process = new GamesparkConfigFetcher();
            return Dispatch(process);
        }

        public Promise<AccountDetails, Error> FetchAccountDetails()
        {
            var process = new GamesparkAccountFetcher();
            return Dispatch(process);
        }

        /// <summary>
        /// The password becomes NewPassword. No old password is passed from here, and null
        /// arguments leave those details unchanged.
        /// </summary>
        public Promise<None, Error> ChangeAccountCredentials(string username, string password, string email)
        {
            var process = new GamesparkAccountCrendentialChanger();
            process.Username = username;
            process.NewPassword = password;
            process.Email = email;
            return Dispatch(process);
        }

        public Promise<Player, Error> FetchPlayer()
        {
            var process = new GamesparkPlayerFetcher();
            return Dispatch(process);
        }

        public Promise<MapProgression, Error> FetchMapProgression()
        {
            var process = new GamesparkMapProgressionFetcher();
            return Dispatch(process);
        }

        public Promise<MapProgression, Error> ResetMapProgression(string mapName)
        {
            var process = new GamesparkMapProgressionResetter();
            process.Map = mapName;
            return Dispatch(process);
        }

        public Promise<MapProgression, Error> UnlockLevelsInMapProgression(string mapName, string levelType, int toLevelIndex, int withStars)
        {
            var process = new GamesparkMapProgressionLevelUnlocker();
            process.Map = mapName;
            process.LevelType = levelType;
            process.LevelIndex = toLevelIndex;
            process.Stars = withStars;
            return Dispatch(process);
        }

        public Promise<None, Error> ConnectToFacebook(string accessKey)
        {
            var process = new GamesparkFacebookConnector();
            process.AccessKey = accessKey;
            return Dispatch(process);
        }

        public Promise<None, Error> DisconnectFromFacebook()
        {
            var process = new GamesparkFacebookDisconnector();
            return Dispatch(process);
        }

        public Promise<SocialIdentity[], Error> FetchSocialIdentities()
        {
            var process = new GamesparkSocialIdentitiesFetcher();
            return Dispatch(process);
        }

        //
        // Wallet API
        //
        public Promise<WalletResult, Error> FetchWallet()
        {
            var process = new GamesparkWalletFetcher();
            return Dispatch(process);
        }

        public Promise<WalletResult, Error> CreditCurrencyToWallet(string currencyID, int amount)
        {
            var process = new GamesparkWalletCreditor();
            process.Currency = currencyID;
            process.Amount = amount;
            return Dispatch(process);
        }

        public Promise<WalletResult, Error> DebitCurrencyFromWallet(string currencyID, int amount)
        {
            var process = new GamesparkWalletDebitor();
            process.Currency = currencyID;
            process.Amount = amount;
            return Dispatch(process);
        }

        //
        // Store API
        //
        public Promise<StoreGood[], Error> FetchStore()
        {
            var process = new GamesparkStoreFetcher();
            return Dispatch(process);
        }

        public Promise<CatalogItemWithAmount[], Error> PurchaseFromStore(string goodID, string currencyID)
        {
            var process = new GamesparkStorePurchaser();
            process.GoodID = goodID;
            process.CurrencyID = currencyID;
            return Dispatch(process);
        }

        public Promise<CatalogItemWithAmount[], Error> PurchaseIAP(UnityEngine.Purchasing.Product product)
        {
            var process = new GamesparkStorePurchaserGooglePlay();
            process.Product = product;
            // This call bypasses Dispatch, so its rejections are neither logged here nor able to
            // trigger the NotAuthenticated sign-out.
            return process.HandleAndReturn(_handler);
        }

        //
        // Character API
        //
        public Promise<Character[], Error> FetchCharacters()
        {
            var process = new GamesparkCharacterFetcher();
            return Dispatch(process);
        }

        public Promise<None, Error> UnlockCharacter(string id)
        {
            var process = new GamesparkCharacterToggler();
            // Locking and unlocking share one process type; only Mode differs.
            process.Mode = GamesparkCharacterToggler.Action.Unlock;
            process.Kind = id;
            return Dispatch(process);
        }

        public Promise<None, Error> LockCharacter(string id)
        {
            var process = new GamesparkCharacterToggler();
            process.Mode = GamesparkCharacterToggler.Action.Lock;
            process.Kind = id;
            return Dispatch(process);
        }

        //
        // Achievement API
        //
        public Promise<Achievement[], Error> FetchAchievements()
        {
            var process = new GamesparkAchievementFetcher();
            return Dispatch(process);
        }

        public Promise<CatalogItemWithAmount[], Error> ClaimAchievement(string achievementID)
        {
            var process = new GamesparkAchievementClaimer();
            process.ID = achievementID;
            return Dispatch(process);
        }

        public Promise<None, Error> UnclaimAchievement(string achievementID)
        {
            var process = new GamesparkAchievementUnclaimer();
            process.ID = achievementID;
            return Dispatch(process);
        }

        //
        // Misc API
        //
        public Promise<None, Error> StoreBlob(string kind, string blob)
        {
            var process = new GamesparkJsonBlobStorer();
            process.Kind = kind;
            process.Blob = blob;
            return Dispatch(process);
        }

        public Promise<string, Error> FetchBlob(string kind)
        {
            var process = new GamesparkJsonBlobFetcher();
            process.Kind = kind;
            return Dispatch(process);
        }

        //
        // Game API
        //
        public Promise<RunEndedResult, Error> EndRun(string map, string level, string levelType, int levelIndex, string characterID, bool succeeded, int score, int stars, ClientEndRunRewards rewards = null)
        {
            var process = new GamesparkRunEnder();
            process.Map = map;
            process.Level = level;
            process.LevelType = levelType;
            process.LevelIndex = levelIndex;
            process.Character = characterID;
            process.Succeeded = succeeded;
            process.Score = score;
            process.Stars = stars;
            process.EndRunRewards = rewards;
            return Dispatch(process);
        }

        //
        // Leaderboard API
        //
        public Promise<LevelLeaderboard, Error> FetchLevelLeaderboard(string map, string level)
        {
            var process = new GamesparkLeaderboardFetcher();
            process.Map = map;
            process.Level = level;
            // Level leaderboards are always requested with Social set to true.
            process.Social = true;
            return Dispatch(process);
        }

        //
        // Private
        //
        NORLAFEN.Components.Utilities.ICoroutineHandler _handler;
        /// <summary>
        /// Null means no signed-in user; HasUser reads this.
        /// </summary>
        string _userID;
    }
}
