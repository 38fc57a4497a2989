/*
 * Holds an achievement's ID, whether it has been claimed, and its reward items with amounts.
 */
namespace NORLAFEN.Venus.Backend
{
	public struct Achievement
	{
		public string ID;
		public bool Claimed;
		public CatalogItemWithAmount[] Rewards;
	}
}
