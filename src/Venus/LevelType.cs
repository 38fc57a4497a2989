
namespace NORLAFEN.Venus
{
	/// <summary>
	/// Level type.
	/// </summary>
	public enum LevelType
	{
		/// <summary>
		/// Normal level. Can be won or lost.
		/// </summary>
		Normal,

		/// <summary>
		/// A bonus level, the player will always win.
		/// </summary>
		Bonus
	}
}
