/*
 * Keeps the client's list of store goods, built from the backend catalog and enriched with
 * platform in-app products, and runs purchases. A good with an attached product is bought on the
 * platform store, sent to the backend, confirmed on the platform and followed by a meta-system
 * refresh. Any other good is bought from the backend with in-game currency and then refreshed the
 * same way. RefreshGoods must run before the goods list holds anything, and listeners learn of the
 * product merge through OnGoodsRefreshed.
 */
using System;
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Components.Logging;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using UnityEngine.Purchasing;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/Systems/StoreSystem")]
    public class StoreSystem : ScriptableObjectSystem
    {
        [SerializeField] private MetaSystem           _metaSystem;
        [SerializeField] private StoreGoodIconsConfig _storeGoodIconsConfig;

        /// <summary>
        /// Starts empty, so GetAllGoods returns an empty array and GetGood returns null until a
        /// refresh succeeds.
        /// </summary>
        private StoreGood[] _goods = new StoreGood[] {};

        /// <summary>
        /// Raised after products are merged, or after the merge fails, but not when the backend
        /// fetch fails.
        /// </summary>
        public event OnGoodsRefreshedHandler OnGoodsRefreshed;

        /// <summary>
        /// Caller-facing failure codes; platform store, backend and timeout errors are all mapped
        /// onto these.
        /// </summary>
        public enum PurchaseError
        {
            Unknown,
            InvalidGood,
            InsufficientFunds,
            Timeout,
            NotAvailableForPurchase,
            PlatformStoreUnknown,
            IapValidationFailed,
            DuplicateTransaction,
            ExistingPurchasePending,
            PaymentDeclined,
            ProductUnavailable,
            PlatformStoreUnavailable,
            UserCancelled
        }

        /// <summary>
        /// Resolves once the backend catalog has been turned into goods and the product update has
        /// started, without waiting for that update. Callers that need IapOrNull should wait for
        /// OnGoodsRefreshed. A timeout maps to RefreshError.Timeout and any other backend error to
        /// Unknown.
        /// </summary>
        public Promise<None, RefreshError> RefreshGoods()
        {
            Deferred<None, RefreshError> deferred = new Deferred<None, RefreshError>();

            BackendSystem.API.FetchStore().Then(promise =>
            {
                if(promise.Rejected)
                {
                    switch(promise.Error)
                    {
                        case Error.Timeout:
                            deferred.Reject(RefreshError.Timeout);
                            break;
                        default:
                            deferred.Reject(RefreshError.Unknown);
                            break;
                    }
                    return;
                }

                // Replaces _goods wholesale, so product links from an earlier refresh are gone
                // until the merge below completes.
                PrepareGoods(promise.Value);

                PlatformStore.Instance.UpdateIAP(promise.Value).Then(obj =>
                {
                    if(obj.Rejected)
                    {
                        // The event still fires, with goods that lack products, so listeners get
                        // the list either way.
                        Log.Meta.LogErrorFormat("Unable to update IAP items: " + obj.Error);
                        OnGoodsRefreshed?.Invoke(_goods);
                        return;
                    }

                    // Each product is matched to the first good with the same ID, and products
                    // with no such good are ignored. The updated element is written back into the
                    // array, which matters if StoreGood is a value type.
                    foreach(var product in obj.Value)
                    {
                        for(var index = 0; index < _goods.Length; index++)
                        {
                            var good = _goods[index];
                            if(good.ID == product.definition.id)
                            {
                                good.IapOrNull = product;
                                _goods[index] = good;
                                break;
                            }
                        }
                    }

                    OnGoodsRefreshed?.Invoke(_goods);
                });
                deferred.Resolve();
            });

            return deferred;
        }

        /// <summary>
        /// Converts backend entries to goods in the same order. An entry whose currency ID does not
        /// map to a CurrencyType gets cost None/0 and is marked IAP. Items and icon are resolved
        /// through MetaSystem and the icon config.
        /// </summary>
        private void PrepareGoods(Backend.StoreGood[] entries)
        {
            List<StoreGood> goods = new List<StoreGood>();

            foreach(var entry in entries)
            {
                CurrencyType? currencyTypeOrNull = BackendHelper.MakeCurrencyTypeFromID(entry.CurrencyID);
                CurrencyValue cost = currencyTypeOrNull == null
                    ? new CurrencyValue(CurrencyType.None, 0)
                    : new CurrencyValue(currencyTypeOrNull.Value, entry.CurrencyCost);
                CatalogItemWithAmount[] items = _metaSystem.MakeCatalogItemsWithAmount(entry.Items);

                goods.Add(new StoreGood
                {
                    ID      = entry.ID,
                    Name    = entry.Name,
                    Description       = entry.Description,
                    Cost      = cost,
                    Items     = items,
                    Image     = _storeGoodIconsConfig.GetIcon(entry.Image),
                    IsIAP     = currencyTypeOrNull == null
                });
            }

            _goods = goods.ToArray();
        }

        public StoreGood[] GetAllGoods()
        {
            return _goods;
        }

        /// <summary>
        /// Ordinal comparison; returns the first good with that ID, or null.
        /// </summary>
        public StoreGood? GetGood(string id)
        {
            foreach(StoreGood good in _goods)
            {
                if(string.Equals(good.ID, id))
                    return good;
            }

            return null;
        }

        /// <summary>
        /// The path depends on IapOrNull, not IsIAP, so a good marked IAP whose product was never
        /// merged goes through the currency path. The returned promise resolves only after the meta
        /// refresh.
        /// </summary>
        public Promise<CatalogItemWithAmount[], PurchaseError> PurchaseGood(StoreGood good)
        {
            Deferred<CatalogItemWithAmount[], PurchaseError> deferred = new Deferred<CatalogItemWithAmount[], PurchaseError>();

            if(good.IapOrNull != null)
            {
                PlatformStore.Instance.BuyProductFromPlatformStore(good.IapOrNull).Then(buyPromise =>
                {
                    if(buyPromise.Rejected)
                    {
                        Log.Meta.LogWarningFormat("Unable to buy good {0} from platform. PlatformError = {1}, FailureReaons: {2}", good.ID, buyPromise.Error.PlatformError, buyPromise.Error.FailureReason);
                        // ProductDoesNotExit and ProductUnavailable become
                        // NotAvailableForPurchase, PurchaseError failures are mapped by their
                        // failure reason, and any other platform error becomes Unknown.
                        switch(buyPromise.Error.PlatformError)
                        {
                            case PlatformStore.PlatformStoreError.ProductDoesNotExit:
                            case PlatformStore.PlatformStoreError.ProductUnavailable:
                                deferred.Reject(PurchaseError.NotAvailableForPurchase);
                                break;
                            case PlatformStore.PlatformStoreError.PurchaseError:
                                switch(buyPromise.Error.FailureReason)
                                {
                                    case PurchaseFailureReason.ExistingPurchasePending:
                                        deferred.Reject(PurchaseError.ExistingPurchasePending);
                                        break;
                                    case PurchaseFailureReason.DuplicateTransaction:
                                        deferred.Reject(PurchaseError.DuplicateTransaction);
                                        break;
                                    case PurchaseFailureReason.PaymentDeclined:
                                        deferred.Reject(PurchaseError.PaymentDeclined);
                                        break;
                                    case PurchaseFailureReason.ProductUnavailable:
                                        deferred.Reject(PurchaseError.ProductUnavailable);
                                        break;
                                    case PurchaseFailureReason.PurchasingUnavailable:
                                        deferred.Reject(PurchaseError.PlatformStoreUnavailable);
                                        break;
                                    case PurchaseFailureReason.SignatureInvalid:
                                        deferred.Reject(PurchaseError.IapValidationFailed);
                                        break;
                                    case PurchaseFailureReason.UserCancelled:
                                        deferred.Reject(PurchaseError.UserCancelled);
                                        break;
                                    default:
                                        // Failure reasons not listed fall back to
                                        // PlatformStoreUnknown.
                                        deferred.Reject(PurchaseError.PlatformStoreUnknown);
                                        break;
                                }
                                break;
                            default:
                                deferred.Reject(PurchaseError.Unknown);
                                break;
                        }
                        return;
                    }

                    // The backend purchase call runs only after the platform purchase succeeds.
                    BackendSystem.API.PurchaseIAP(good.IapOrNull).Then(purchaseIapPromise =>
                    {
                        if(purchaseIapPromise.Rejected)
                        {
                            Log.Meta.LogErrorFormat("Backend purchase failed: " + purchaseIapPromise.Error);

                            // Sandbox receipts and failed receipt validation both surface as
                            // IapValidationFailed; unlisted errors become PlatformStoreUnknown.
                            switch(purchaseIapPromise.Error)
                            {
                                case Error.StoreInvalidGood:
                                    deferred.Reject(PurchaseError.InvalidGood);
                                    break;
                                case Error.StoreIapDuplicateTransaction:
                                    deferred.Reject(PurchaseError.DuplicateTransaction);
                                    break;
                                case Error.StoreIapGooglePlayPublicKeyNotConfigured:
                                    deferred.Reject(PurchaseError.PlatformStoreUnavailable);
                                    break;
                                case Error.StoreIapNoMatchingVirtualGood:
                                    deferred.Reject(PurchaseError.InvalidGood);
                                    break;
                                case Error.StoreIapReceiptValidationFailed:
                                    deferred.Reject(PurchaseError.IapValidationFailed);
                                    break;
                                case Error.StoreIapSandboxReceipt:
                                    deferred.Reject(PurchaseError.IapValidationFailed);
                                    break;
                                case Error.StoreIapStoreUnavailable:
                                    deferred.Reject(PurchaseError.PlatformStoreUnavailable);
                                    break;
                                default:
                                    deferred.Reject(PurchaseError.PlatformStoreUnknown);
                                    break;
                            }

                            return;
                        }

                        // Reached only after the backend accepts the purchase; on backend failure,
                        // confirmation is not called.
                        PlatformStore.Instance.ConfirmPendingPurchase(good.IapOrNull);

                        // Balances are refreshed only when the good's cost amount is above 0,
                        // while the reward flags come from the catalog items the backend reports
                        // as granted.
                        MetaSystem.RefreshConfig refreshConfig = good.Cost.Amount > 0 ? MetaSystem.RefreshConfig.CurrencyBalances : MetaSystem.RefreshConfig.None;
                        MetaSystem.RefreshConfig refreshConfigReward = MetaSystem.RefreshConfigFromCatalogItems( _metaSystem.MakeCatalogItemsWithAmount(purchaseIapPromise.Value));

                        // Resolves only after the meta systems have refreshed.
                        _metaSystem.RefreshSystems(new[] {refreshConfig, refreshConfigReward}).Then(_ =>
                        {
                            deferred.Resolve();
                        });
                    });
                });
                 
                return deferred.Promise;
            }

            // Currency path: Timeout, InvalidGood and InsufficientFunds map directly, and anything
            // else becomes Unknown.
            BackendSystem.API.PurchaseFromStore(good.ID, BackendHelper.MakeCurrencyIDFromType(good.Cost.Type)).Then(promise =>
            {
                if(promise.Rejected)
                {
                    switch(promise.Error)
                    {
                        case Error.StoreInvalidGood:
                            deferred.Reject(PurchaseError.InvalidGood);
                            break;
                        case Error.StoreInsufficientFunds:
                            deferred.Reject(PurchaseError.InsufficientFunds);
                            break;
                        case Error.Timeout:
                            deferred.Reject(PurchaseError.Timeout);
                            break;
                        default:
                            deferred.Reject(PurchaseError.Unknown);
                            break;
                    }
                }
                else
                {
                    // Same refresh rule as the IAP path: balances only for a cost above 0, plus
                    // whatever the granted items require.
                    var currencyRefreshConfig = good.Cost.Amount > 0 ? MetaSystem.RefreshConfig.CurrencyBalances : MetaSystem.RefreshConfig.None;
                    MetaSystem.RefreshConfig refreshConfigReward = MetaSystem.RefreshConfigFromCatalogItems( _metaSystem.MakeCatalogItemsWithAmount(promise.Value));

                    _metaSystem.RefreshSystems(new[] { currencyRefreshConfig, refreshConfigReward }).Then(_ =>
                    {
                        deferred.Resolve();
                    });
                }
            });

            return deferred;
        }

        /// <summary>
        /// Returns a new list holding every current good in order, so changing the list leaves
        /// _goods untouched.
        /// </summary>
        public List<StoreGood> GetGoodsForCurrency(CurrencyValue value)
        {
            List<StoreGood> list = new List<StoreGood>();
            foreach(StoreGood good in _goods)
            {
                list.Add(good);
            }

            return list;
        }

        /// <summary>
        /// Handlers receive the _goods array itself, not a copy.
        /// </summary>
        public delegate void OnGoodsRefreshedHandler(StoreGood[] goods);
    }
}
