namespace NORLAFEN.Venus
{
    public struct CatalogItemWithAmount
    {
        public CatalogItem Item;
        public int Amount;
    }
}
