
namespace NORLAFEN.Venus
{
	/// <summary>
	/// Currency types.
	/// </summary>
	public enum CurrencyType
	{
		/// <summary>
		/// None or unkown.
		/// </summary>
		None = 0,

		/// <summary>
		/// The energy one can collect in the appliation to release a button. Each refresh the level increase if below maximum.
		/// </summary>
		Energy = 1,

		/// <summary>
		/// An ingame currency, collect by playing (score) or purchases (bank).
		/// </summary>
		FluffyCash = 2,

		/// <summary>
		/// Currency for testing the leaderboard.
		/// </summary>
		TestBootstrap = 3,

		/// <summary>
		/// The premium currency, bought through real money purchases.
		/// </summary>
		RigidCash = 4,
	}
}
