/*
 * Buys one unit of a virtual good with a chosen currency through the backend's virtual goods
 * purchase request, then resolves with the catalog items granted, read from the reply's script
 * data. Purchase errors reported on the virtualGood, shortCode and currencyShortCode fields are
 * translated into store errors, checked in that order. Unrecognised codes fall back to the default
 * error.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Json;
using NORLAFEN.Gamespark;

namespace NORLAFEN.Venus.Backend
{
	public class GamesparkStorePurchaser : RunnableDeferred<CatalogItemWithAmount[], Error>
	{
		public class Response
		{
			public GamesparkCatalogItemWithAmount[] Items = null;
		}

		/// <summary>
		/// Both values are passed as short codes: GoodID to SetShortCode and CurrencyID to
		/// SetCurrencyShortCode. Set them before the runnable starts.
		/// </summary>
		public string 							GoodID;
		public string							CurrencyID;

        public GamesparkStorePurchaser()
        {
        }

        protected override System.Collections.IEnumerator Sequence()
        {
            var req = new GameSparks.Api.Requests.BuyVirtualGoodsRequest();
            req.SetShortCode(GoodID);
            req.SetCurrencyShortCode(CurrencyID);
            req.SetQuantity(1); //currently we only do whoel num purchases, so quantity of one.

            var rec = new GamesparkReceiver<GameSparks.Api.Responses.BuyVirtualGoodResponse>();
            yield return rec.Wait(req);

            if (rec.Response.HasErrors)
            {
                // A currency passed as the good, and an unknown or disabled short code, all map to
                // StoreInvalidGood, so callers cannot tell these cases apart from the error alone.
                switch (rec.Response.Errors.GetString("virtualGood"))
                {
                    case "CANNOT_BE_CURRENCY":
                        Reject(NORLAFEN.Venus.Backend.Error.StoreInvalidGood);
                        yield break;
                }

                switch (rec.Response.Errors.GetString("shortCode"))
                {
                    case "UNKNOWN":
                    case "DISABLED":
                        Reject(NORLAFEN.Venus.Backend.Error.StoreInvalidGood);
                        yield break;
                }

                switch (rec.Response.Errors.GetString("currencyShortCode"))
                {
                    case "UNRECOGNISED":
                        Reject(NORLAFEN.Venus.Backend.Error.StoreInvalidCurrency);
                        yield break;

                    case "INSUFFICIENT_FUNDS":
                        Reject(NORLAFEN.Venus.Backend.Error.StoreInsufficientFunds);
                        yield break;
                }

                Reject(GamesparkHelper.MakeDefaultError(rec.Response.Errors));
                yield break;
            }

            var response = GamesparkHelper.DeserializeScriptData<Response>(rec.Response);
            if(response == null)
            {
                Reject(NORLAFEN.Venus.Backend.Error.SerilizationError);
                yield break;
            }

            // The granted items come from the script data "Items" array, not from other fields of
            // the purchase response.
            Resolve(GamesparkCatalogItemWithAmount.AsCatalogItems(response.Items));
        }
    }
}
