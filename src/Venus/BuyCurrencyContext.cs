/*
 * Navigation payload for the buy-currency popup, holding the amount bought and its cost.
 */
using UnityEngine;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    public class BuyCurrencyContext : StateInfo
    {
        public CurrencyValue Cost;
        public CurrencyValue PurchaseItem;
    }
}
