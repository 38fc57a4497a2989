using System;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// An amount of one currency: a price or a grant.
    /// </summary>
    [Serializable]
    public struct CurrencyValue
    {
        public CurrencyType Type;
        public int Amount;

        public CurrencyValue(CurrencyType type, int amount)
        {
            Type = type;
            Amount = amount;
        }
    }
}
