/*
 * Navigation context that gives the store a set of goods and a close callback.
 */
using System;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    public class StoreGoodsContext : StateInfo
    {
        public StoreGood[] StoreGoods;


        public Action OnClosed;
    }
}
