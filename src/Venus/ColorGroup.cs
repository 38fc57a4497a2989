namespace NORLAFEN.Venus
{
	/// <summary>
	/// Determines different colors groups for pickups and thrists,
	/// also determines group types in <see cref="Level"/>.
	/// </summary>
	public enum ColorGroupType
	{
		None = 0,
		Rainbow = 1,
		/// <summary>
		/// Letter groups start at 11, leaving 2 to 10 unused after None and Rainbow.
		/// </summary>
		A = 11,
		B = 12,
		C = 13,
		D = 14,
		E = 15,
		F = 16,
	}

	/// <summary>
	/// Color types used for generic color transitioning and so.
	/// </summary>
	public enum ColorType
	{
		None = 0,
		Rainbow = 1,
		Red = 2,
		Yellow = 3,
		Green = 4,
		Blue = 5,
		Purple = 6,
	}
}
