
namespace NORLAFEN.Venus.Analytics
{
	/// <summary>
	/// Unknown is first, so a default value reads as Unknown.
	/// </summary>
	public enum DeathReasones
	{
		/// <summary>
		/// Unknown reason.
		/// </summary>
		Unknown,
		/// <summary>
		/// A lethal collision happened.
		/// </summary>
		LethalCollision,

		/// <summary>
		/// A double collision (= multiple collisions at once) took place.
		/// </summary>
		DoubleCollision,
	}
}
