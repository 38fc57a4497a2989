/*
 * Two catalog item kinds, Character and Currency, used by CatalogItem.Kind.
 */
namespace NORLAFEN.Venus.Backend
{
	public enum CatalogItemKind
	{
		Character,
		Currency
	}
}
