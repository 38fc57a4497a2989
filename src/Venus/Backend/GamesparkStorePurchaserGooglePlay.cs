/*
 * Completes a Google Play in-app purchase on the backend. The receipt of the Unity IAP Product is
 * unpacked to get the signed purchase data and its signature, which are sent together with the
 * price and currency code in a Google Play buy goods request. Verification failures arrive as
 * numbered codes on the verificationError field and become specific store errors; other errors
 * fall back to the default. On success the granted catalog items are read from the script data and
 * resolved.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Json;
using NORLAFEN.Gamespark;
using UnityEngine.Purchasing;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkStorePurchaserGooglePlay : RunnableDeferred<CatalogItemWithAmount[], Error>
    {
        protected class Response
        {
            public GamesparkCatalogItemWithAmount[] Items = null;
        }

        public GamesparkStorePurchaserGooglePlay()
        {
        }  

        protected override System.Collections.IEnumerator Sequence()
        {
            // Product must be assigned before running, since its receipt is parsed here before any
            // request is built.
            var googleReceipt = GooglePurchase.FromJson(Product.receipt);  

            var req = new GameSparks.Api.Requests.GooglePlayBuyGoodsRequest();
            req.SetCurrencyCode(Product.metadata.isoCurrencyCode);
            req.SetSignature(googleReceipt.PayloadData.signature);
            req.SetSignedData(googleReceipt.PayloadData.json);
            req.SetUniqueTransactionByPlayer(false);
            // localizedPrice is a decimal in Unity IAP, while the request takes a double, hence
            // the cast.
            req.SetSubUnitPrice((double)Product.metadata.localizedPrice);

            var rec = new GamesparkReceiver<GameSparks.Api.Responses.BuyVirtualGoodResponse>();
            yield return rec.Wait(req);

            if (rec.Response.HasErrors)
            {
                // Codes arrive as strings; any value outside "1" to "5" falls through to the
                // default error.
                switch (rec.Response.Errors.GetString("verificationError"))
                {
                    case "1":
                        Reject(NORLAFEN.Venus.Backend.Error.StoreIapNoMatchingVirtualGood);
                        yield break;

                    case "2":
                        Reject(NORLAFEN.Venus.Backend.Error.StoreIapReceiptValidationFailed);
                        yield break;

                    case "3":
                        Reject(NORLAFEN.Venus.Backend.Error.StoreIapStoreUnavailable);
                        yield break;

                    case "4":
                        Reject(NORLAFEN.Venus.Backend.Error.StoreIapGooglePlayPublicKeyNotConfigured);
                        yield break;

                    case "5":
                        Reject(NORLAFEN.Venus.Backend.Error.StoreIapDuplicateTransaction);
                        yield break;
                }

                Reject(GamesparkHelper.MakeDefaultError(rec.Response.Errors));
                yield break;
            }

            var response = GamesparkHelper.DeserializeScriptData<Response>(rec.Response);
            if (response == null)
            {
                Reject(NORLAFEN.Venus.Backend.Error.SerilizationError);
                yield break;
            }

            Resolve(GamesparkCatalogItemWithAmount.AsCatalogItems(response.Items));
        }

        /// <summary>
        /// Fields of the purchase data, matched to JSON keys by name through JsonUtility, so their
        /// lower-case names must stay as they are.
        /// </summary>
        public class JsonData
        {
            public string orderId;
            public string packageName;
            public string productId;
            public long purchaseTime;
            public int purchaseState;
            public string purchaseToken;
        }

        /// <summary>
        /// Middle layer of the receipt: json is itself a JSON string, so FromJson first parses this
        /// object and then parses json again into JsonData.
        /// </summary>
        public class PayloadData
        {
            public JsonData JsonData;
            public string signature;
            public string json;

            public static PayloadData FromJson(string json)
            {
                var p = UnityEngine.JsonUtility.FromJson<PayloadData>(json);
                p.JsonData = UnityEngine.JsonUtility.FromJson<JsonData>(p.json);
                return p;
            }
        }

        /// <summary>
        /// Outer layer of the Unity IAP receipt. Payload holds the PayloadData as an embedded JSON
        /// string, so this parse is two-step as well; in total, one receipt is parsed three times,
        /// from outer to inner.
        /// </summary>
        public class GooglePurchase
        {
            public PayloadData PayloadData;
            public string Store;
            public string TransactionID;
            public string Payload;

            public static GooglePurchase FromJson(string json)
            {
                var p = UnityEngine.JsonUtility.FromJson<GooglePurchase>(json);
                p.PayloadData = PayloadData.FromJson(p.Payload);
                return p;
            }
        }

        /// <summary>
        /// Product is read for its receipt and its metadata when Sequence runs.
        /// </summary>
        public Product       Product = null;
        public bool          UseSandbox = false;
    }
}
