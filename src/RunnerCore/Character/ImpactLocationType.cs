namespace NORLAFEN.RunnerCore.Character
{
	/// <summary>
	/// Classifies the type of character impact and visual reaction.
	/// </summary>
	public enum ImpactLocationType
	{
		/// <summary>
		/// No specific impact type.
		/// </summary>
		Unknown,

		/// <summary>
		/// Frontal impact (e.g. pole)
		/// </summary>
		Frontal,

		/// <summary>
		/// Left side (e.g. wall)
		/// </summary>
		Left,

		/// <summary>
		/// Right side (e.g. wall)
		/// </summary>
		Right,

		/// <summary>
		/// Legs (e.g. floor)
		/// </summary>
		Legs,

		/// <summary>
		/// Side unspecified.
		/// </summary>
		Side,
	}
}
