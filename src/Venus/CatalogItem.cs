namespace NORLAFEN.Venus
{
    /// <summary>
    /// Something the player can be granted or can buy: a currency or a character.
    /// </summary>
    public abstract class CatalogItem
    {
    }

    public class CatalogItemCurrency : CatalogItem
    {
        public CurrencyConfig Config;

        public CurrencyType Type => Config.Type;
    }

    public class CatalogItemCharacter : CatalogItem
    {
        public CharacterConfig Config;

        public string ID => Config.ID;
    }
}
