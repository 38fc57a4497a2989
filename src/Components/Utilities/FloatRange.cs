using System;
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Utilities
{
	/// <summary>
	/// A simple float range.
	/// </summary>
	[Serializable]
	public struct FloatRange
	{
		/// <summary>
		/// Lowest value allowed.
		/// </summary>
		public float Low;

		/// <summary>
		/// Highest value allowed.
		/// </summary>
		public float High;
	}
}
