/*
 * Coordinates refreshing the meta-game subsystems from the backend, selected by a set of flags.
 * RefreshSystems merges the requested flags, starts each selected subsystem's refresh and adds it
 * to a wait group, then resolves one promise when the group succeeds or rejects it with the
 * group's error. Achievements are disposed before any refresh that touches achievements or account
 * data and are initialized again only after success. Static helpers combine flag arrays and derive
 * the flags needed after granting catalog items, and the analytics entry point passes several
 * subsystems to the analytics singleton.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Logging;
using NORLAFEN.Venus.Achievements;
using NORLAFEN.Venus.Analytics;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName="Venus/Systems/MetaSystem")]
    public class MetaSystem : ScriptableObjectSystem
    {
        /// <summary>
        /// Bit flags, one per subsystem, combined with bitwise OR. Everything is 0xFFFF, which
        /// covers all ten defined bits plus unused higher ones.
        /// </summary>
        public enum RefreshConfig
        {
            None                = 0,             
            Config              = 1 << 0,                  
            Account             = 1 << 1,                  
            AccountData         = 1 << 2,                  
            Player              = 1 << 3,                  
            MapProgression      = 1 << 4,                  
            CurrencyBalances    = 1 << 5,                  
            CharacterInventory  = 1 << 6,                  
            StoreGoods          = 1 << 7,
            Achievements        = 1 << 8,
            SocialIdentities    = 1 << 9,
            
            Everything          = 0xFFFF
        }

        [Header("Systems")]
        [SerializeField] private ConfigSystem _configSystem;
        [SerializeField] private AccountSystem _accountSystem;
        [SerializeField] private StoreSystem _storeSystem;
        [SerializeField] private CurrencySystem _currencySystem;
        [SerializeField] private CharacterInventorySystem _characterInventorySystem;
        [SerializeField] private AchievementsSystem _achievementsSystem;
        [SerializeField] private SocialSystem _socialSystem;
        [SerializeField] private EnergySystem _energySystem;
        [SerializeField] private ProgressionSystem _progressionSystem;
        
        #region public

        public void InitializeAnalitycsSystem()
        {
            // The bootstrap calls this only after a full refresh has succeeded, so the injected
            // systems hold refreshed data when the session starts.
            AnalyticsSystem.Instance.InjectReferences(_accountSystem, _characterInventorySystem, _currencySystem, _energySystem);
            AnalyticsSystem.Instance.SessionStarted();
        }
        
        public Promise<None, RefreshError> RefreshSystems(params RefreshConfig[] configs)
        {   
            RefreshConfig config = MergeRefreshConfigs(configs);
            
            Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();
            WaitGroup<RefreshError> waitGroup = new WaitGroup<RefreshError>();

            // Disposal happens before any refresh starts, and Initialize runs only after all of
            // them succeed. If any refresh rejects, achievements therefore stay disposed.
            if (((config & RefreshConfig.Achievements) != 0) || ((config & RefreshConfig.AccountData) != 0))
            {
                _achievementsSystem.Dispose();
            }
            
            if ((config & RefreshConfig.Config) != 0)
            {
                Log.Meta.LogFormat("Refreshing config");
                waitGroup.Add(_configSystem.RefreshConfig());
            }
            
            if ((config & RefreshConfig.Account) != 0)
            {
                Log.Meta.LogFormat("Refreshing account");
                waitGroup.Add(_accountSystem.RefreshAccount());
            }

            // Account and Player both refresh through the account system, but they are separate
            // flags and separate wait group entries.
            if ((config & RefreshConfig.Player) != 0)
            {
                Log.Meta.LogFormat("Refreshing player");
                waitGroup.Add(_accountSystem.RefreshPlayer());
            }

            if ((config & RefreshConfig.AccountData) != 0)
            {
                Log.Meta.LogFormat("Refreshing account data");
                waitGroup.Add(_accountSystem.RefreshAccountData());
            }

            if ((config & RefreshConfig.MapProgression) != 0)
            {
                Log.Meta.LogFormat("Refreshing map progression");
                waitGroup.Add(_progressionSystem.RefreshMapProgression());
            }

            if ((config & RefreshConfig.CharacterInventory) != 0)
            {
                Log.Meta.LogFormat("Refreshing character inventory");
                waitGroup.Add(_characterInventorySystem.RefreshCharacters());
            }
            
            if ((config & RefreshConfig.CurrencyBalances) != 0)
            {
                Log.Meta.LogFormat("Refreshing currency balances");
                waitGroup.Add(_currencySystem.RefreshBalances());
            }

            if ((config & RefreshConfig.StoreGoods) != 0)
            {
                Log.Meta.LogFormat("Refreshing store goods");
                waitGroup.Add(_storeSystem.RefreshGoods());
            }

            if ((config & RefreshConfig.Achievements) != 0)
            {
                Log.Meta.LogFormat("Refreshing achievements");
                waitGroup.Add(_achievementsSystem.RefreshBackendAchievements());
            }

            if ((config & RefreshConfig.SocialIdentities) != 0)
            {
                Log.Meta.LogFormat("Refreshing social identities");
                waitGroup.Add(_socialSystem.RefreshSocialIdentities());
            }

            // The wait group's combined result decides the outcome, and on rejection its error is
            // passed through unchanged.
            waitGroup.Then((promise) =>
            {
                if (promise.Rejected)
                {
                    deferred.Reject(promise.Error);
                }
                else
                {
                    if (((config & RefreshConfig.Achievements) != 0) || ((config & RefreshConfig.AccountData) != 0))
                    {
                        _achievementsSystem.Initialize();
                    }
                    
                    deferred.Resolve();
                }
            });
            
            return deferred.Promise;
        }

        /// <summary>
        /// Takes the bitwise OR of all inputs, so duplicates are harmless and an empty array yields
        /// None. For example, Config and Player give 1 | 8 = 9.
        /// </summary>
        public static RefreshConfig MergeRefreshConfigs(params RefreshConfig[] refreshConfigs)
        {
            RefreshConfig config = RefreshConfig.None;

            foreach (RefreshConfig refreshConfig in refreshConfigs)
            {
                config |= refreshConfig;
            }
            
            return config;
        }

        /// <summary>
        /// Currency items add CurrencyBalances and character items add CharacterInventory, while
        /// other item types add nothing. An array of only other items yields None, and a mixed
        /// array sets both flags.
        /// </summary>
        public static RefreshConfig RefreshConfigFromCatalogItems(CatalogItemWithAmount[] items)
        {
            RefreshConfig config = RefreshConfig.None;
			
            foreach (CatalogItemWithAmount catalogItem in items)
            {
                if (catalogItem.Item is CatalogItemCurrency)
                {
                    config |= RefreshConfig.CurrencyBalances;
                }
					
                if (catalogItem.Item is CatalogItemCharacter)
                {
                    config |= RefreshConfig.CharacterInventory;
                }
            }

            return config;
        }
        
        /// <summary>
        /// Converts backend catalog entries into this namespace's CatalogItemWithAmount, using the
        /// character and currency configs held by those two systems.
        /// </summary>
        public CatalogItemWithAmount[] MakeCatalogItemsWithAmount(Backend.CatalogItemWithAmount[] contentsWithAmount)
        {
			return CatalogHelper.MakeCatalogItemsWithAmount(contentsWithAmount, _characterInventorySystem.GetCharacterConfigs(), _currencySystem.GetCurrencyConfigs());
        }
        
        #endregion
    }
}
