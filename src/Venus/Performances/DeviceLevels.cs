using UnityEngine;


namespace NORLAFEN.Venus.Performances
{
	/// <summary>
	/// Levels compare numerically, VeryLow 5 to Fantastic 100; Unsupported is -1, and the default
	/// zero names no level.
	/// </summary>
	public enum DeviceLevels
	{
		/// <summary>
		/// Unsupported setting marker.
		/// </summary>
		Unsupported = -1,

		/// <summary>
		/// Very low end, projection mapping combo, low performance mode.
		/// </summary>
		VeryLow = 5,

		/// <summary>
		/// Low end setting.
		/// </summary>
		Low = 25,

		/// <summary>
		/// Medium setting.
		/// </summary>
		Medium = 50,

		/// <summary>
		/// High setting.
		/// </summary>
		High = 75,

		/// <summary>
		/// Highest setting available.
		/// </summary>
		Fantastic = 100
	}
}
