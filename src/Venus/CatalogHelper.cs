using System;
using System.Collections.Generic;
using NORLAFEN.Components.Logging;
using NORLAFEN.Venus.Backend;

namespace NORLAFEN.Venus
{
    public static class CatalogHelper
    {
        /// <summary>
        /// The client's items for the backend's: each is joined to its currency or character config. An item the
        /// configs do not know is left out.
        /// </summary>
        public static CatalogItemWithAmount[] MakeCatalogItemsWithAmount(Backend.CatalogItemWithAmount[] contentsWithAmount, CharacterConfig[] characterConfigs, CurrencyConfig[] currencyConfigs)
        {
            List<CatalogItemWithAmount> items = new List<CatalogItemWithAmount>();

            foreach (Backend.CatalogItemWithAmount content in contentsWithAmount ?? new Backend.CatalogItemWithAmount[0])
            {
                CatalogItem item = null;

                if (content.Kind == CatalogItemKind.Currency)
                {
                    CurrencyType? type = BackendHelper.MakeCurrencyTypeFromID(content.ID);
                    CurrencyConfig config = Array.Find(currencyConfigs, c => c.Type == type);
                    item = config == null ? null : new CatalogItemCurrency { Config = config };
                }
                else if (content.Kind == CatalogItemKind.Character)
                {
                    CharacterConfig config = Array.Find(characterConfigs, c => c.ID == content.ID);
                    item = config == null ? null : new CatalogItemCharacter { Config = config };
                }

                if (item == null)
                {
                    Log.Meta.LogWarningFormat("Unknown catalog item {0} {1}, left out", content.Kind, content.ID);
                    continue;
                }

                items.Add(new CatalogItemWithAmount { Item = item, Amount = content.Amount });
            }

            return items.ToArray();
        }
    }
}
