/*
 * Implements IBackendAPI entirely on the device, without network calls. Each method settles its
 * Deferred before returning it. The constructor creates a fixed local user ID, a currency
 * dictionary and a character list, and these stay in memory for the object's lifetime. Wallet
 * credits and debits change that dictionary, while blobs go to PlayerPrefs. Operations with no
 * local behaviour reject with Error.NotImplemented through one shared helper. The file also
 * declares the end-of-run reward payload and the catalog item-with-amount pair used across the
 * backend API.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

using NORLAFEN.Common;

namespace NORLAFEN.Venus.Backend
{
    //
    // Client reward information echoed back to the backend at the end of the run.
    //
    public class ClientEndRunRewards
    {
        public int SoftCurrency;
        public int PlayerXP;
        public int CharacterXP;
    }

    /// <summary>
    /// Pairs a catalog item with a count; Kind and ID read straight through to Content.
    /// </summary>
    public struct CatalogItemWithAmount
    {
        public CatalogItem Content;
        public int Amount;

        public CatalogItemKind Kind
        {
            get
            {
                return Content.Kind;
            }
        }

        public string ID
        {
            get
            {
                return Content.ID;
            }
        }
    }

    public class LocalBackendAPI : IBackendAPI
    {
        private string _userID;
        private Dictionary<string, int> _currencies;
        private Character[] _characters;

        /// <summary>
        /// Always true, so callers see a signed-in user even though none of the authentication
        /// methods here succeed.
        /// </summary>
        public bool HasUser
        {
            get
            {
                return true;
            }
        }

        public string UserID
        {
            get
            {
                return _userID;
            }
        }

        public LocalBackendAPI()
        {
            // Fixed UID, never changed after construction; FetchSocialIdentities also reports it
            // as the single identity's UID.
            _userID = "local_uid";
            // Both currencies start at 9999 each time a LocalBackendAPI is constructed.
            _currencies = new Dictionary<string, int>
            {
                { "CurrencySoft", 9999 },
                { "CurrencyHard", 9999 }
            };
            // Six characters, all at level 1 with no experience; FetchCharacters resolves with
            // this same array.
            _characters = new Character[]
            {
                new Character { ID = "Character_UfoCat", Level = 1, Experience = 0 },
                new Character { ID = "Character_Dog", Level = 1, Experience = 0 },
                new Character { ID = "Character_Pizza_01", Level = 1, Experience = 0 },
                new Character { ID = "Character_BigBoy", Level = 1, Experience = 0 },
                new Character { ID = "Character_Cactus_01", Level = 1, Experience = 0 },
                new Character { ID = "Character_FireGuy_01", Level = 1, Experience = 0 },
            };
        }

        /// <summary>
        /// Handlers added here are discarded, so subscribers are never called; the UID never
        /// changes here anyway.
        /// </summary>
        public event OnIdentityChangedHandler OnIdentityChanged
        {
            add {}
            remove {}
        }

        /// <summary>
        /// Only logs a warning; the local UID is unaffected.
        /// </summary>
        public void WipeCurrentDeviceId()
        {
            Debug.LogWarning("WipeCurrentDeviceId is not implemented in the LocalBackendAPI !!");
        }
        
        public Promise<AuthenticationResult, Error> RegisterWithCrendentials(string username, string password, string handle)
        {
            return RespondWithNotImplemented<AuthenticationResult>();
        }

        public Promise<AuthenticationResult, Error> AuthenticateWithCredentials(string username, string password)
        {
            return RespondWithNotImplemented<AuthenticationResult>();
        }

        public Promise<AuthenticationResult, Error> AuthenticateWithDevice()
        {
            return RespondWithNotImplemented<AuthenticationResult>();
        }

        public Promise<AuthenticationResult, Error> AuthenticateWithFacebook(string accessKey)
        {
            return RespondWithNotImplemented<AuthenticationResult>();
        }

        public Promise<LogoutResult, Error> Logout()
        {
            return RespondWithNotImplemented<LogoutResult>();
        }

        /// <summary>
        /// Resolves with a config where NextMapUnlockEnabled is off; other Config fields keep their
        /// defaults.
        /// </summary>
        public Promise<Config, Error> FetchConfig()
        {
            var deferred = new Deferred<Config, Error>();
            deferred.Resolve(new Backend.Config
            {
                NextMapUnlockEnabled = false
            });
            return deferred;
        }

        public Promise<AccountDetails, Error> FetchAccountDetails()
        {
            return RespondWithNotImplemented<AccountDetails>();
        }

        public Promise<None, Error> ChangeAccountCredentials(string username, string password, string email)
        {
            return RespondWithNotImplemented<None>();
        }

        /// <summary>
        /// Builds a new starting player on each call: 25 energy, level 1, and 0 of the 1000
        /// experience required for the level.
        /// </summary>
        public Promise<Player, Error> FetchPlayer()
        {
            var deferred = new Deferred<Player, Error>();
            deferred.Resolve(new Player
            {
                Energy = 25,
                Level = 1,
                Experience = 0,
                LevelExperienceRequired = 1000
            });
            return deferred;
        }

        /// <summary>
        /// No map has recorded progress, so Maps is an empty array rather than null.
        /// </summary>
        public Promise<MapProgression, Error> FetchMapProgression()
        {
            var deferred = new Deferred<MapProgression, Error>();
            deferred.Resolve(new MapProgression
            {
                Maps = new MapProgressionMap[0]
            });
            return deferred;
        }

        public Promise<MapProgression, Error> ResetMapProgression(string mapName)
        {
            return RespondWithNotImplemented<MapProgression>();
        }

        public Promise<MapProgression, Error> UnlockLevelsInMapProgression(string mapName, string levelType, int toLevelIndex, int withStars)
        {
            return RespondWithNotImplemented<MapProgression>();
        }

        public Promise<None, Error> ConnectToFacebook(string accessKey)
        {
            return RespondWithNotImplemented<None>();
        }

        public Promise<None, Error> DisconnectFromFacebook()
        {
            return RespondWithNotImplemented<None>();
        }

        /// <summary>
        /// Resolves with exactly one identity: the local user, named 'Player', with no image.
        /// </summary>
        public Promise<SocialIdentity[], Error> FetchSocialIdentities()
        {
            var def = new Deferred<SocialIdentity[], Error>();

            def.Resolve(new SocialIdentity[1]
            {
                new SocialIdentity
                {
                    UID = _userID,
                    Name = "Player",
                    ImageURL = null
                }
            });

            return def.Promise;
        }

        /// <summary>
        /// Currencies is set from the dictionary that credits and debits modify.
        /// </summary>
        public Promise<WalletResult, Error> FetchWallet()
        {
            var def = new Deferred<WalletResult, Error>();

            def.Resolve(new WalletResult
            {
                Currencies = _currencies
            });

            return def.Promise;
        }

        public Promise<WalletResult, Error> CreditCurrencyToWallet(string currencyID, int amount)
        {
            // An unknown currency ID is added with the credited amount as its balance, and a known
            // one is increased. For example, crediting 50 CurrencySoft to the starting 9999 gives
            // 10099, while crediting 50 of a new ID creates it at 50.
            if (!_currencies.ContainsKey(currencyID))
            {
                _currencies[currencyID] = amount;
            }
            else
            {
                _currencies[currencyID] += amount;
            }

            var def = new Deferred<WalletResult, Error>();

            def.Resolve(new WalletResult
            {
                Currencies = _currencies
            });

            return def.Promise;
        }

        public Promise<WalletResult, Error> DebitCurrencyFromWallet(string currencyID, int amount)
        {
            var def = new Deferred<WalletResult, Error>();

            // A missing currency and a balance below the amount are both rejected as insufficient
            // funds, and the balance is left unchanged. For example, with 9999 CurrencyHard,
            // debiting 10000 rejects, while debiting 9999 leaves 0.
            if (!_currencies.ContainsKey(currencyID) || _currencies[currencyID] < amount)
            {
                def.Reject(Error.WalletInsufficientFunds);
            }
            else
            {
                _currencies[currencyID] -= amount;

                def.Resolve(new WalletResult
                {
                    Currencies = _currencies
                });
            }

            return def.Promise;
        }

        public Promise<StoreGood[], Error> FetchStore()
        {
            return RespondWithNotImplemented<StoreGood[]>();
        }

        public Promise<CatalogItemWithAmount[], Error> PurchaseFromStore(string goodID, string currencyID)
        {
            return RespondWithNotImplemented<CatalogItemWithAmount[]>();
        }

        public Promise<CatalogItemWithAmount[], Error> PurchaseIAP(Product product)
        {
            return RespondWithNotImplemented<CatalogItemWithAmount[]>();
        }

        public Promise<Character[], Error> FetchCharacters()
        {
            var def = new Deferred<Character[], Error>();
            def.Resolve(_characters);
            return def;
        }

        public Promise<None, Error> UnlockCharacter(string kind)
        {
            return RespondWithNotImplemented<None>();
        }

        public Promise<None, Error> LockCharacter(string kind)
        {
            return RespondWithNotImplemented<None>();
        }

        public Promise<Achievement[], Error> FetchAchievements()
        {
            return RespondWithNotImplemented<Achievement[]>();
        }

        public Promise<CatalogItemWithAmount[], Error> ClaimAchievement(string achievementID)
        {
            return RespondWithNotImplemented<CatalogItemWithAmount[]>();
        }

        public Promise<None, Error> UnclaimAchievement(string achievementID)
        {
            return RespondWithNotImplemented<None>();
        }

        /// <summary>
        /// Each kind gets its own PlayerPrefs key built from the kind, so blobs are kept in
        /// PlayerPrefs rather than in this object's memory.
        /// </summary>
        public Promise<None, Error> StoreBlob(string kind, string blob)
        {
            PlayerPrefs.SetString(string.Format("LocalBackendAPI_Blob_{0}", kind), blob);

            var dfd = new Deferred<None, Error>();
            dfd.Resolve();
            return dfd;
        }

        public Promise<string, Error> FetchBlob(string kind)
        {
            // A kind that was never stored reads back as an empty string, which resolves as a
            // normal value rather than an error.
            var blob = PlayerPrefs.GetString(string.Format("LocalBackendAPI_Blob_{0}", kind), string.Empty);

            var dfd = new Deferred<string, Error>();
            dfd.Resolve(blob);
            return dfd;
        }

        /// <summary>
        /// Ignores every argument, including rewards, and resolves with empty reward lists and zero
        /// rewarded and consumed experience.
        /// </summary>
        public Promise<RunEndedResult, Error> EndRun(string map, string level, string levelType, int levelIndex, string characterID, bool succeeded, int score, int stars, ClientEndRunRewards rewards = null)
        {
            var def = new Deferred<RunEndedResult, Error>();
            def.Resolve(new RunEndedResult
            {
                RunRewardItems = new CatalogItemWithAmount[0],
                PlayerExperienceRewardItems = new CatalogItemWithAmount[0],
                CharacterExperience = new ExperienceReward
                {
                    Rewarded = 0,
                    Comsumed = 0,
                    Steps = new ExperienceRewardStep[0]
                },
                PlayerExperience = new ExperienceReward
                {
                    Rewarded = 0,
                    Comsumed = 0,
                    Steps = new ExperienceRewardStep[0]
                },
            });

            return def;
        }

        public Promise<LevelLeaderboard, Error> FetchLevelLeaderboard(string map, string level)
        {
            // Echoes the requested map and level, with no entries.
            var entries = new List<LeaderboardEntry>();
            var def = new Deferred<LevelLeaderboard, Error>();
            def.Resolve(new LevelLeaderboard
            {
                Map = map,
                Level = level,
                Entries = entries.ToArray()
            });
            return def;
        }

        /// <summary>
        /// Shared path for every operation without local behaviour; the returned promise is already
        /// rejected with Error.NotImplemented.
        /// </summary>
        private static Promise<V, Error> RespondWithNotImplemented<V>()
        {
            var def = new Deferred<V, Error>();
            def.Reject(Error.NotImplemented);
            return def.Promise;
        }
    }
}
