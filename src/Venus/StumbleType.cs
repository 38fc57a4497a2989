namespace NORLAFEN.Venus
{
	/// <summary>
	/// Types of stumpling.
	/// </summary>
	public enum StumbleType
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Unknown,

		/// <summary>
		/// Falling through a hoop.
		/// </summary>
		Hoop
	}
}
