using NORLAFEN.Common;
using UnityEngine;

using UnityEngine.Networking;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine.Purchasing;

namespace NORLAFEN.Venus.Backend
{
    /// <summary>
    /// Contains backend level API. Underlying
    /// implementation might be GameSparks
    /// directly. The GameSparks SDK(s) should
    /// not leak outside of the implementations.
    /// </summary>
    /// <remarks>
    /// Backend errors might be available, view far:
    /// https://api.gamesparks.net/#error-codes
    /// </remarks>
    public interface IBackendAPI
    {
        //
        // Types and events.
        //

        event OnIdentityChangedHandler OnIdentityChanged;

        //
        // Properties.
        //
        bool HasUser { get; }
        string UserID { get; }
        //
        // Public Methods
        //

        /// <summary>
        /// Completely wipe any proof of currently saved username.
        /// </summary>
        void WipeCurrentDeviceId();

        /// <summary>
        /// Register a new account. This removed the guest token.
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        /// <param name="handle">Handle.</param>
        Promise<AuthenticationResult, Error> RegisterWithCrendentials(string username, string password, string handle);
        /// <summary>
        /// Each authenticate call resolves to an AuthenticationResult carrying the UID, or to an
        /// Error.
        /// </summary>
        Promise<AuthenticationResult, Error> AuthenticateWithCredentials(string username, string password);
        Promise<AuthenticationResult, Error> AuthenticateWithDevice();
        Promise<AuthenticationResult, Error> AuthenticateWithFacebook(string accessKey);
        Promise<LogoutResult, Error> Logout();

        Promise<Config, Error> FetchConfig();
        Promise<AccountDetails, Error> FetchAccountDetails();

        /// <summary>
        /// Recreates the current credentials.
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        /// <param name="email">Email.</param>
        Promise<None, Error> ChangeAccountCredentials(string username, string password, string email);

        // Player

        Promise<Player, Error> FetchPlayer();

        // Map progression.

        Promise<MapProgression, Error> FetchMapProgression();
        /// <summary>
        /// Reset names a single map, while the fetch returns progression for all maps.
        /// </summary>
        Promise<MapProgression, Error> ResetMapProgression(string mapName);
        /// <summary>
        /// toLevelIndex and withStars are plain ints; this signature does not restrict their range.
        /// </summary>
        Promise<MapProgression, Error> UnlockLevelsInMapProgression(string mapName, string levelType, int toLevelIndex, int withStars);

        // Social identities

        Promise<None, Error> ConnectToFacebook(string accessKey);
        Promise<None, Error> DisconnectFromFacebook();
        Promise<SocialIdentity[], Error> FetchSocialIdentities();

        // Virtual currency

        Promise<WalletResult, Error> FetchWallet();
        /// <summary>
        /// Amounts are ints per currency ID; credit and debit both resolve to a WalletResult.
        /// </summary>
        Promise<WalletResult, Error> CreditCurrencyToWallet(string currencyID, int amount);
        Promise<WalletResult, Error> DebitCurrencyFromWallet(string currencyID, int amount);

        // Store

        Promise<StoreGood[], Error> FetchStore();
        /// <summary>
        /// Pays with an in-game currency ID; PurchaseIAP takes a Unity Purchasing Product instead.
        /// Both resolve to the granted items.
        /// </summary>
        Promise<CatalogItemWithAmount[], Error> PurchaseFromStore(string goodID, string currencyID);
        Promise<CatalogItemWithAmount[], Error> PurchaseIAP(Product product);

        // Characters

        Promise<Character[], Error> FetchCharacters();

        /// <summary>
        /// Lock and unlock resolve to None, so success carries no data.
        /// </summary>
        Promise<None, Error> UnlockCharacter(string characterID);
        Promise<None, Error> LockCharacter(string characterID);

        // Achievements

        Promise<Achievement[], Error> FetchAchievements();
        /// <summary>
        /// Claiming resolves to the reward items; unclaiming resolves to None.
        /// </summary>
        Promise<CatalogItemWithAmount[], Error> ClaimAchievement(string achievementID);
        Promise<None, Error> UnclaimAchievement(string achievementID);

        // Blob for cloud save.

        Promise<None, Error> StoreBlob(string kind, string blob);
        /// <summary>
        /// Blobs are strings keyed by kind; FetchBlob resolves to the stored string.
        /// </summary>
        Promise<string, Error> FetchBlob(string kind);

        // Runs

        Promise<RunEndedResult, Error> EndRun(string map, string level, string levelType, int levelIndex, string characterID, bool succeeded, int score, int stars, ClientEndRunRewards rewards = null);

        // Leaderboard

        Promise<LevelLeaderboard, Error> FetchLevelLeaderboard(string map, string level);
    }
}
