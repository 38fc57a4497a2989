using NORLAFEN.Common;
using NORLAFEN.Components.Logging;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// The signed-in account: its details and player level from the game server, and the account data the client
    /// keeps (selection, energy, tutorials) as a blob on the game server.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/Account System")]
    public class AccountSystem : ScriptableObjectSystem
    {
        private const string AccountInfoBlobKind = "AccountInfo";

        [SerializeField] private GameDataSystem _gameDataSystem;

        // The player whose account data AccountInfo holds: none until it is fetched.
        private string _accountDataUserID;

        public DataHandle<AccountInfo> AccountInfo { get; } = new DataHandle<AccountInfo>(new AccountInfo());

        public AccountInfo Get => AccountInfo.Get;

        public Account Account { get; private set; } = new Account();

        public Player Player { get; private set; } = new Player();

        public Promise<None, RefreshError> RefreshAccount()
        {
            Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();

            BackendSystem.API.FetchAccountDetails().Then(promise =>
            {
                if (promise.Rejected)
                {
                    deferred.Reject(RefreshErrors.From(promise.Error));
                    return;
                }

                AccountDetails details = promise.Value;
                Account = new Account
                {
                    UID = details.UID,
                    Name = details.Name,
                    HasUsernameAndPassword = details.HasUsername && details.HasPassword,
                    IsFacebookConnected = details.FacebookIsConnected,
                    FacebookID = details.FacebookID
                };
                deferred.Resolve();
            });

            return deferred;
        }

        public Promise<None, RefreshError> RefreshPlayer()
        {
            Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();

            BackendSystem.API.FetchPlayer().Then(promise =>
            {
                if (promise.Rejected)
                {
                    deferred.Reject(RefreshErrors.From(promise.Error));
                    return;
                }

                Player = new Player
                {
                    Experience = promise.Value.Experience,
                    ExperienceRequiredForLevel = promise.Value.LevelExperienceRequired,
                    Energy = promise.Value.Energy,
                    Level = promise.Value.Level
                };
                deferred.Resolve();
            });

            return deferred;
        }

        /// <summary>
        /// Fetches the account data. A new account has none yet: it starts from the game config and is stored.
        /// </summary>
        public Promise<None, RefreshError> RefreshAccountData()
        {
            Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();
            string userID = BackendSystem.API.UserID;

            BackendHelper.FetchTypedJsonBlob<AccountInfo>(BackendSystem.API, AccountInfoBlobKind).Then(promise =>
            {
                if (promise.Resolved)
                {
                    _accountDataUserID = userID;
                    AccountInfo.Set(promise.Value);
                    deferred.Resolve();
                    return;
                }

                if (promise.Error != Error.BlobNotFound)
                {
                    deferred.Reject(RefreshErrors.From(promise.Error));
                    return;
                }

                AccountInfo accountInfo = new AccountInfo();
                accountInfo.Bootstrap(_gameDataSystem.Config);
                _accountDataUserID = userID;
                AccountInfo.Set(accountInfo);
                SaveAccountData().Then(savePromise =>
                {
                    if (savePromise.Rejected)
                    {
                        deferred.Reject(RefreshErrors.From(savePromise.Error));
                    }
                    else
                    {
                        deferred.Resolve();
                    }
                });
            });

            return deferred;
        }

        /// <summary>
        /// Stores the account data, if it is the signed-in player's: data not yet fetched, or fetched for another
        /// player, would overwrite the player's own.
        /// </summary>
        public Promise<None, Error> SaveAccountData()
        {
            if (_accountDataUserID == null || _accountDataUserID != BackendSystem.API.UserID)
            {
                Log.Meta.LogWarningFormat("Account data not saved: it is not fetched for the signed-in player");
                Deferred<None, Error> refused = new Deferred<None, Error>();
                refused.Reject(Error.Invalid);
                return refused;
            }
            return BackendHelper.StoreTypedJsonBlob(BackendSystem.API, AccountInfoBlobKind, Get);
        }

        public void CompleteTutorialStep(TutorialStep step)
        {
            Get.CompleteTutorialStep(step);
            SaveAccountData();
        }

        public void SelectCharacter(string characterID)
        {
            Get.SelectedCharacterID = characterID;
            SaveAccountData();
        }
    }
}
