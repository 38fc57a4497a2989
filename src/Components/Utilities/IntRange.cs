using System;


namespace NORLAFEN.Components.Utilities
{
	/// <summary>
	/// A simple integer range
	/// </summary>
	[Serializable]
	public struct IntRange
	{
		/// <summary>
		/// Lowest value allowed.
		/// </summary>
		public int Low;

		/// <summary>
		/// Highest value allowed.
		/// </summary>
		public int High;
	}
}
