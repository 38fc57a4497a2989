/*
 * Builds the store listing by requesting the virtual goods list with disabled goods excluded, then
 * combining it with extra per-good data from the same reply's script data. The script data
 * supplies, for each good ID, the catalog items it grants and an image. The virtual goods list
 * supplies the name, description, store product IDs and currency costs. Each virtual good of type
 * "VGOOD" becomes one StoreGood per mapped currency it is priced in, or a single currency-less
 * entry when it has no currency costs.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Json;
using NORLAFEN.Gamespark;
using System.Collections.Generic;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkStoreFetcher : RunnableDeferred<StoreGood[], Error>
    {
        protected class Response
        {
            /// <summary>
            /// Extra data for one good; ID is the virtual good short code that the listing loop
            /// below looks up.
            /// </summary>
            public struct Good
            {
                public string                     ID;
                public string					        Image;
                public GamesparkCatalogItemWithAmount[] Items;
            }

            public Good[] Goods = null;
        }

        public GamesparkStoreFetcher()
        {
        }

        protected override System.Collections.IEnumerator Sequence()
        {
            var req = new GameSparks.Api.Requests.ListVirtualGoodsRequest();
            req.SetIncludeDisabled(false);

            var rec = new GamesparkReceiver<GameSparks.Api.Responses.ListVirtualGoodsResponse>();
            yield return rec.Wait(req);

            if (rec.Response.HasErrors)
            {
                Reject(GamesparkHelper.MakeDefaultError(rec.Response.Errors));
                yield break;
            }

            var response = GamesparkHelper.DeserializeScriptData<Response>(rec.Response);
            if (response == null)
            {
                Reject(NORLAFEN.Venus.Backend.Error.SerilizationError);
                yield break;
            }
            
            // Lookup tables keyed by good ID; the indexer assignment means a repeated ID keeps the
            // values of its last entry.
            var catalog = new Dictionary<string, CatalogItemWithAmount[]>();
            var images = new Dictionary<string, string>();

            foreach (var e in response.Goods)
            {
                catalog [e.ID] = GamesparkCatalogItemWithAmount.AsCatalogItems (e.Items);
                images [e.ID] = e.Image;
            }

            var goods = new List<StoreGood>();
            foreach (var vg in rec.Response.VirtualGoods)
            {
                //ignore currencies, only virtual goods are listed.
                if (!string.Equals(vg.Type, "VGOOD"))
                    continue;

                //if the good is not purchasable with currency id.
                if (vg.CurrencyCosts == null)
                {
                    // A good with no currency costs is listed once, with an empty CurrencyID and a
                    // cost of 0. A good absent from the script data gets an empty item array and
                    // an empty image.
                    var items = new CatalogItemWithAmount[] { };
                    if (catalog.ContainsKey(vg.ShortCode)) {
                        items = catalog[vg.ShortCode];
                    }

                    goods.Add(new StoreGood() {
                        ID = vg.ShortCode,
                        Name = vg.Name,
                        Description = vg.Description,
                        PlayStoreProductID = vg.GooglePlayProductId,
                        AppStoreProductID = vg.IosAppStoreProductId,
                        CurrencyID = string.Empty,
                        CurrencyCost = 0,
                        Image = images.ContainsKey(vg.ShortCode) ? images[vg.ShortCode] : string.Empty,
                        Items = items
                    });
                }
                else //if we are suppoesed buying with all currencies.
                {
                    // Each mapped currency is tried in turn, so a good priced in two mapped
                    // currencies yields two StoreGoods sharing the same ID, Name and Items but
                    // with different CurrencyID and CurrencyCost.
                    foreach (var mapping in BackendHelper.CurrencyMappings)
                    {
                        var items = new CatalogItemWithAmount[] { };
                        if (catalog.ContainsKey(vg.ShortCode)) {
                            items = catalog[vg.ShortCode];
                        }

                        // HasValue is false when the good has no cost in this currency, and that
                        // pairing is skipped. As a result, a good whose costs use none of the
                        // mapped currencies does not appear in the result at all.
                        var cost = vg.CurrencyCosts.GetInt (mapping.ID);
                        if(cost.HasValue) {
                            goods.Add (new StoreGood() {
                                ID = vg.ShortCode,
                                Name = vg.Name,
                                Description = vg.Description,
                                PlayStoreProductID = vg.GooglePlayProductId,
                                AppStoreProductID = vg.IosAppStoreProductId,
                                CurrencyID = mapping.ID,
                                CurrencyCost = cost.Value,
                                Image = images.ContainsKey(vg.ShortCode) ? images[vg.ShortCode] : string.Empty,
                                Items = items
                            });
                        }
                    }
                }
            }

            // Order follows the virtual goods list, with the currency variants of one good in
            // CurrencyMappings order.
            Resolve(goods.ToArray());
        }
    }
}
