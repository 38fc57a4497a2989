namespace NORLAFEN.Venus.Analytics
{
	/// <summary>
	/// Holds the source of an item.
	/// </summary>
	public enum ItemSource
	{
		/// <summary>
		/// Please define from where the new item comes, and use one of the following sources.
		/// </summary>
		Undefined,

		/// <summary>
		/// Granted for free (money, character, achievment)
		/// </summary>
		Free,

		/// <summary>
		/// Purchased by ingame currency (money, character, achievment)
		/// </summary>
		IngameCurrencyPurchase,

		/// <summary>
		/// Purchased by real currency (money, character, achievment)
		/// </summary>
		RealCurrencyPurchase,

		/// <summary>
		/// Reward by upgrading the player (money, character, achievment)
		/// </summary>
		PlayerUpgrade,

		/// <summary>
		/// Reward for achieving something (money, character, achievment)
		/// </summary>
		Achievement,
	}
}
