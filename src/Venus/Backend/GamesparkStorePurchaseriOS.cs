/*
 * Completes an iOS in-app purchase through the GameSparks backend. Sequence builds an
 * IOSBuyGoodsRequest from the Unity Product's currency, price and App Store receipt payload, then
 * waits for the reply. An error reply is mapped from its verificationError code to a specific
 * store error, and any other code falls back to a generic error. On success the script data is
 * deserialized into catalog items and the deferred resolves with them. Product and UseSandbox must
 * be set before the sequence runs.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using GameSparks.Api.Requests;

using NORLAFEN.Components.Logging;
using NORLAFEN.Common;
using NORLAFEN.Gamespark;
using NORLAFEN.Venus.Backend;

namespace NORLAFEN.Venus.Backend
{
    //
    // Represents the StoreAPI when the game is run on iOS. Receives the product and validates its receipt with the
    // backend.
    //
    public class GamesparkStorePurchaseriOS : RunnableDeferred<CatalogItemWithAmount[], Error>
    {
        /// <summary>
        /// Must be set, with its receipt filled in, before Sequence runs; its metadata supplies the
        /// currency code and the price.
        /// </summary>
        public Product Product;
        /// <summary>
        /// Sent to the backend, and also used below to decide whether a validation failure with no
        /// store error counts as a sandbox receipt.
        /// </summary>
        public bool UseSandbox;

        protected override System.Collections.IEnumerator Sequence()
        {
            var req = new IOSBuyGoodsRequest();
            req.SetCurrencyCode(Product.metadata.isoCurrencyCode);

            // Unity's receipt is a JSON wrapper; only its Payload field is sent to the backend.
            var appStoreReceipt = AppStorePurchase.FromJson(Product.receipt);

            req.SetReceipt(appStoreReceipt.Payload);
            req.SetSandbox(UseSandbox);
            req.SetUniqueTransactionByPlayer(false);
            // The localized price is cast from decimal to double for the request.
            req.SetSubUnitPrice((double) Product.metadata.localizedPrice);
            var rec = new GamesparkReceiver<GameSparks.Api.Responses.BuyVirtualGoodResponse>();
            yield return rec.Wait(req);
            
            if (rec.Response.HasErrors)
            {
                // Only codes 1, 2, 3 and 5 map to specific store errors; any other code, or none,
                // falls through to the generic error after the switch.
                switch (rec.Response.Errors.GetString("verificationError"))
                {
                    case "1":
                        Reject(Error.StoreIapNoMatchingVirtualGood);
                        yield break;
                    case "2":
                    {
                        var storeError = rec.Response.Errors.GetString("storeError");
                        // A sandbox receipt is reported when the store error ends in 21007, or
                        // when no store error was given and the request was not in sandbox mode;
                        // every other case is a plain validation failure.
                        if ((storeError == null && !UseSandbox) || (storeError != null && storeError.EndsWith("21007", StringComparison.InvariantCulture)))
                        {
                            Reject(Error.StoreIapSandboxReceipt);
                        }
                        else
                        {
                            Reject(Error.StoreIapReceiptValidationFailed);
                        }
                        yield break;
                    }
                    case "3":
                        Reject(Error.StoreIapStoreUnavailable);
                        yield break;
                    case "5":
                        Reject(Error.StoreIapDuplicateTransaction);
                        yield break;
                }

                Reject(GamesparkHelper.MakeDefaultError(rec.Response.Errors));
                yield break;
            }

            // A null result means the script data could not be read into an Items array.
            var response = GamesparkHelper.DeserializeScriptData<Response>(rec.Response);
            if (response == null)
            {
                Reject(Error.SerilizationError);
                yield break;
            }

            Resolve(GamesparkCatalogItemWithAmount.AsCatalogItems(response.Items));
        }

        /// <summary>
        /// Shape of the script data returned by a successful purchase.
        /// </summary>
        protected class Response
        {
            public GamesparkCatalogItemWithAmount[] Items;
        }

        //
        // Convenience structure that parses a JSON AppStoreReceipt passed by Unity.
        //
        public class AppStorePurchase
        {
	        public string Store;
            public string TransactionID;
            public string Payload;

            /// <summary>
            /// JsonUtility fills the public fields whose names match the JSON keys.
            /// </summary>
            public static AppStorePurchase FromJson(string json) {
                var receipt = JsonUtility.FromJson<AppStorePurchase>(json);
                return receipt;
            }
        }
    }
}
