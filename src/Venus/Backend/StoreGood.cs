/*
 * A store entry with ID, name, description and product IDs for each store. It also holds an image,
 * a currency ID with its cost, and the items it grants.
 */
namespace NORLAFEN.Venus.Backend
{
	public struct StoreGood
	{
		public string ID;
		public string Name;
		public string Description;
		public string PlayStoreProductID;
		public string AppStoreProductID;
		public string CurrencyID;
		public string Image;
		public int CurrencyCost;
		public CatalogItemWithAmount[] Items;
	}
}
