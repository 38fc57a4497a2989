/*
 * Wraps Unity IAP behind promises. UpdateIAP turns backend store goods into consumable product
 * definitions. It then either initializes UnityPurchasing or fetches more products, and resolves
 * with the product list once the listener callbacks arrive. BuyProductFromPlatformStore runs one
 * purchase at a time, and ProcessPurchase or OnPurchaseFailed settles its deferred. Purchased
 * products stay pending until ConfirmPendingPurchase, so a later buy of the same product can be
 * served from that list.
 */
using System.Collections.Generic;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using UnityEngine.Purchasing;

#pragma warning disable CS0067 // The event is never used

namespace NORLAFEN.Venus
{
    public class PlatformStore : SingletonMonoBehaviour<PlatformStore>, IStoreListener
    {
        public enum StorePlatformType
        {
            None,
            GooglePlay,
            iOSAppStore
        }

        public enum PlatformStoreError
        {
            None,
            ProductUnavailable,
            ProductDoesNotExit,
            PurchaseAlreadyInProgress,
            PurchaseError
        }

        public class FailedPurchase
        {
            public PlatformStoreError PlatformError;
            public Product Product;
            public PurchaseFailureReason FailureReason;
        }


        /// <summary>
        /// Set while UnityPurchasing.Initialize is in flight so that a second UpdateIAP does not
        /// start another initialization. OnInitialized and OnInitializeFailed clear it.
        /// </summary>
        private bool _isInitializing;
        /// <summary>
        /// Null until OnInitialized runs. When set, UpdateIAP calls FetchAdditionalProducts instead
        /// of initializing again.
        /// </summary>
        private IStoreController _storeController;
        /// <summary>
        /// Products reported by ProcessPurchase that are not yet confirmed, matched by definition
        /// id.
        /// </summary>
        private List<Product> _pendingProducts = new List<Product>();


        /// <summary>
        /// Always reports GooglePlay, so UpdateIAP reads PlayStoreProductID for every good.
        /// </summary>
        public StorePlatformType StorePlatform
        {
            get
            {
                    return StorePlatformType.GooglePlay;
            }
        }

        /// <summary>
        /// Returns false and leaves the pending list untouched before initialization. Otherwise it
        /// drops every pending entry with the same definition id, then confirms with the store.
        /// </summary>
        public bool ConfirmPendingPurchase(Product product)
        {
            if (_storeController != null)
            {
                Log.Meta.LogFormat(LogTags.IAP, "Confirmed pending purchase: " + product.definition.storeSpecificId);

                _pendingProducts.RemoveAll(p => p.definition.id == product.definition.id);
                _storeController.ConfirmPendingPurchase(product);

                return true;
            }    
            
            return false;
        }

        /// <summary>
        /// Settled by the purchase callbacks. It is replaced only once the previous one is no
        /// longer pending.
        /// </summary>
        private NORLAFEN.Common.Deferred<Product, FailedPurchase> _purchasePromise;

        public Promise<Product, FailedPurchase> BuyProductFromPlatformStore(Product product)
        {
            // A request made while another is pending rejects the in-flight deferred with
            // PurchaseAlreadyInProgress and returns that same promise, so the first caller also
            // receives the rejection.
            if (_purchasePromise != null && _purchasePromise.Pending)
            {
                _purchasePromise.Reject(new FailedPurchase {
                    PlatformError = PlatformStoreError.PurchaseAlreadyInProgress
                });

                return _purchasePromise.Promise;
            }
        
            _purchasePromise = new NORLAFEN.Common.Deferred<Product, FailedPurchase>();

            // A pending purchase with the same definition id is checked first, so a purchase the
            // store already delivered resolves at once without a new store transaction. The null
            // check in the lambda stops a null product from throwing here; that product is
            // rejected below instead.
            Product pending = _pendingProducts.Find(p => product != null && p.definition.id == product.definition.id);

            if (pending != null)
            {
                Log.Meta.LogFormat(LogTags.STORE, "Buying IAP Product from pending purchase: " + pending.definition.storeSpecificId);
                _purchasePromise.Resolve(pending);
            }
            else if (product == null)
            {
                _purchasePromise.Reject(new FailedPurchase
                {
                    PlatformError = PlatformStoreError.ProductUnavailable
                });
            }
            else if (product.availableToPurchase == false)
            {
                _purchasePromise.Reject(new FailedPurchase
                {
                    PlatformError = PlatformStoreError.ProductUnavailable
                });
            }
            else
            {
                Log.Meta.LogFormat(LogTags.STORE, "Buying IAP Product from Store: " + product.definition.storeSpecificId);
                // The deferred stays pending until ProcessPurchase resolves it or OnPurchaseFailed
                // rejects it.
                _storeController.InitiatePurchase(product); 
            }

            return _purchasePromise;
        }

        private NORLAFEN.Common.Deferred<Product[], InitializationFailureReason> _updateIAPDeferred;

        public Promise<Product[], InitializationFailureReason>  UpdateIAP(Backend.StoreGood[] entries)
        {
            Log.Meta.LogFormat(LogTags.STORE, $"Updating IAP from Store");
            // Calls made while an update is still pending share its promise instead of starting
            // another fetch.
            if(_updateIAPDeferred != null && _updateIAPDeferred.Pending)
            {
                Log.Meta.LogFormat(LogTags.STORE, $"Reusing last Update IAP Promise");
                return _updateIAPDeferred;
            }

            var productDefinitions = new HashSet<ProductDefinition>();
            StorePlatformType platform = StorePlatform;
            foreach (Backend.StoreGood entry in entries)
            {
                string productId = string.Empty;
                if (platform ==  StorePlatformType.GooglePlay)
                {
                    productId = entry.PlayStoreProductID;
                }
                else if (platform == StorePlatformType.iOSAppStore)
                {
                    productId = entry.AppStoreProductID;
                }

                // Goods with no id for the current platform are skipped; for example, an entry
                // with an empty PlayStoreProductID is never requested.
                if (string.IsNullOrEmpty(productId))
                {
                    continue;
                }

                // Each product is registered as consumable, keyed by the backend ID, with the
                // platform id as its store-specific id.
                productDefinitions.Add(new ProductDefinition(entry.ID, productId,  ProductType.Consumable));
                Log.Meta.LogFormat(LogTags.STORE, "  Requesting {0} with store id {1}", entry.ID, productId);
            }

            _updateIAPDeferred = new Deferred<Product[], InitializationFailureReason>();
            
            if (_storeController != null)
            {
                Log.Meta.LogFormat(LogTags.STORE, $"Fetching Additional Products");
                // Both this path and initialization end in ResolveProductUpdate on success or
                // OnInitializeFailed on failure, and either one settles _updateIAPDeferred.
                _storeController.FetchAdditionalProducts(productDefinitions, ResolveProductUpdate, (this as IStoreListener).OnInitializeFailed);
            }
            else if (_isInitializing == false)
            {
                _isInitializing = true;

                var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                builder.AddProducts(productDefinitions);

                Log.Meta.LogFormat(LogTags.STORE, $"Initializing UnityPurchasing and fetching products");
                UnityPurchasing.Initialize(this, builder);
            }
            else
            {
                Log.Meta.LogErrorFormat(LogTags.STORE, $"PlatformStore has ended up in a bad state. Should not have happened");
            }

            return _updateIAPDeferred;
        }

        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            _isInitializing = false;
            Log.Meta.LogErrorFormat(LogTags.IAP, "UnityPurchasing initialization failed: " + error);
            _updateIAPDeferred.Reject(error);
        }

        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
        {
            // Every purchase is recorded and returned as Pending. The store then treats it as
            // unconfirmed until ConfirmPendingPurchase, which lets a purchase with no waiting
            // buyer be kept for the next matching request.
            _pendingProducts.Add(e.purchasedProduct);
            if (_purchasePromise != null)
            {
                _purchasePromise.Resolve(e.purchasedProduct);
            }
            else
            {
                Log.Meta.LogFormat(LogTags.IAP, "IAP: Found pending purchase {0}. Will be used for next purchase", e.purchasedProduct.definition.id);
            }
            return PurchaseProcessingResult.Pending;
        }

        void IStoreListener.OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            // A failure that arrives with no pending purchase deferred is only logged.
            if (_purchasePromise == null || _purchasePromise.Pending == false)
            {
                Log.Meta.LogErrorFormat(LogTags.IAP, "IAP: Assertion failed, got a failure, but no promise to resolve. Product id = {0}, Failure = {1}", i.definition.storeSpecificId, p);
            }
            else
            {
                Log.Meta.LogErrorFormat(LogTags.IAP, "Purchased failed: Product id = {0}, Failure = {1}", i.definition.storeSpecificId, p);
                var failure = new FailedPurchase
                {
                    PlatformError = PlatformStoreError.PurchaseError,
                    FailureReason = p,
                    Product = i
                };

                _purchasePromise.Reject(failure);
            }
        }

        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;

            _isInitializing = false;
            Log.Meta.LogFormat(LogTags.STORE, "UnityPurchasing initialized");

            ResolveProductUpdate();
        }

        private void ResolveProductUpdate()
        {
            // Resolves with every product the controller holds, which can include products from
            // earlier requests.
            Product[] products = _storeController.products.all;
            Log.Meta.LogFormat(LogTags.STORE, $"IAP Products Updated");
            foreach (var p in products)
            {
                Log.Meta.LogFormat(LogTags.STORE, "    {0}, storeID = {1}, price = {2}", p.definition.id, p.definition.storeSpecificId, p.metadata.localizedPriceString);
            }

            _updateIAPDeferred.Resolve(products);
        }
    }
}
