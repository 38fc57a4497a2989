using System;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// What the screens do to buy: a store good, or a spend of currency after the player confirms it. When the
    /// player cannot afford it, the store opens on the goods that give that currency.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/PurchaseHelperSystem")]
    public class PurchaseHelperSystem : ScriptableObjectSystem
    {
        [SerializeField] private CurrencySystem _currencySystem;
        [SerializeField] private StoreSystem _storeSystem;
        [SerializeField] private ConfirmationPopupSystem _confirmationPopupSystem;
        [SerializeField] private ViewConfig _notEnoughCurrencyView;

        public bool CanAfford(CurrencyValue cost)
        {
            return _currencySystem.CanAfford(cost);
        }

        public void Purchase(StoreGood good, Action<bool> onDone)
        {
            if (!good.IsIAP && !CanAfford(good.Cost))
            {
                OpenStoreForCurrency(good.Cost).Then(_ => onDone(false));
                return;
            }

            _storeSystem.PurchaseGood(good).Then(promise =>
            {
                if (promise.Rejected)
                {
                    _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.Dismiss, "PURCHASE FAILED", "Error was: " + promise.Error);
                }
                onDone(promise.Resolved);
            });
        }

        /// <summary>Opens the store on the goods for the currency; resolves when the store is closed.</summary>
        public IPromise OpenStoreForCurrency(CurrencyValue cost)
        {
            Deferred deferred = new Deferred();

            NavigationContext context = new NavigationContext(_notEnoughCurrencyView, new NotEnoughCurrencyStateInfo { Cost = cost });
            context.Set(new StoreGoodsContext
            {
                StoreGoods = _storeSystem.GetGoodsForCurrency(cost).ToArray(),
                OnClosed = () => deferred.Resolve()
            });
            UIManager.Instance.NavigationManager.NavigateTo(context);

            return deferred.Promise;
        }

        /// <summary>
        /// Asks the player to confirm, then spends the cost. Rejected when the player declines, cannot afford it (the
        /// store opens) or the spend fails (a popup tells).
        /// </summary>
        public Promise<None, None> SpendWithErrorFallback(CurrencyValue cost, string confirmationMessage)
        {
            Deferred<None, None> deferred = new Deferred<None, None>();

            _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.YesNo, "ARE YOU SURE?", confirmationMessage).Then(confirmation =>
            {
                if (confirmation.Value != FullConfirmationContext.PopupResult.Confirmed)
                {
                    deferred.Reject(null);
                    return;
                }

                if (!CanAfford(cost))
                {
                    OpenStoreForCurrency(cost);
                    deferred.Reject(null);
                    return;
                }

                _currencySystem.Spend(cost).Then(spend =>
                {
                    if (spend.Rejected)
                    {
                        _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.Dismiss, "FAILED TO SPEND CURRENCY", "Error was: " + spend.Error);
                        deferred.Reject(null);
                        return;
                    }
                    deferred.Resolve();
                });
            });

            return deferred;
        }
    }
}
