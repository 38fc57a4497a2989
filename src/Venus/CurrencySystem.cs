using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// The player's wallet as the game server keeps it. Each balance is mirrored in its currency's variable.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/Currency System")]
    public class CurrencySystem : ScriptableObjectSystem
    {
        [SerializeField] private GameDataSystem _gameDataSystem;

        private Dictionary<CurrencyType, int> _balances = new Dictionary<CurrencyType, int>();

        public CurrencyConfig[] GetCurrencyConfigs()
        {
            return _gameDataSystem.Config.CurrencyConfigs;
        }

        public CurrencyConfig GetCurrencyConfig(CurrencyType type)
        {
            return _gameDataSystem.Config.GetCurrencyConfig(type);
        }

        public int GetBalance(CurrencyType type)
        {
            _balances.TryGetValue(type, out int balance);
            return balance;
        }

        public bool CanAfford(CurrencyValue value)
        {
            return CanAfford(value.Type, value.Amount);
        }

        public bool CanAfford(CurrencyType type, int amount)
        {
            return GetBalance(type) >= amount;
        }

        public Promise<None, RefreshError> RefreshBalances()
        {
            Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();

            BackendSystem.API.FetchWallet().Then(promise =>
            {
                if (promise.Rejected)
                {
                    deferred.Reject(RefreshErrors.From(promise.Error));
                    return;
                }

                SetBalances(promise.Value);
                deferred.Resolve();
            });

            return deferred;
        }

        /// <summary>Takes the amount from the wallet; the game server refuses it when the balance is short.</summary>
        public Promise<None, Error> Spend(CurrencyValue value)
        {
            return UpdateWallet(BackendSystem.API.DebitCurrencyFromWallet(BackendHelper.MakeCurrencyIDFromType(value.Type), value.Amount));
        }

        public Promise<None, Error> Add(CurrencyValue value)
        {
            return UpdateWallet(BackendSystem.API.CreditCurrencyToWallet(BackendHelper.MakeCurrencyIDFromType(value.Type), value.Amount));
        }

        private Promise<None, Error> UpdateWallet(Promise<WalletResult, Error> walletPromise)
        {
            Deferred<None, Error> deferred = new Deferred<None, Error>();

            walletPromise.Then(promise =>
            {
                if (promise.Rejected)
                {
                    deferred.Reject(promise.Error);
                    return;
                }

                SetBalances(promise.Value);
                deferred.Resolve();
            });

            return deferred;
        }

        private void SetBalances(WalletResult wallet)
        {
            foreach (KeyValuePair<string, int> currency in wallet.Currencies)
            {
                CurrencyType? type = BackendHelper.MakeCurrencyTypeFromID(currency.Key);
                if (type == null)
                {
                    continue;
                }

                _balances[type.Value] = currency.Value;

                CurrencyConfig config = System.Array.Find(GetCurrencyConfigs(), c => c.Type == type.Value);
                if (config != null && config.CurrencyVariable != null)
                {
                    config.CurrencyVariable.Value = currency.Value;
                }
            }
        }
    }
}
