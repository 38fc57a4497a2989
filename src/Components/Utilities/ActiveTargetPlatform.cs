using System;
using UnityEngine;

namespace NORLAFEN.Components.Utilities
{
	/// <summary>
	/// Indicates can led platform, which allows for a flag like consumption.
	/// </summary>
	[Flags]
	public enum ActiveTargetPlatform
	{
		/// <summary>
		/// Somehow unknown where one is running.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The Android platform.
		/// </summary>
		Android = 1 << 0,

		/// <summary>
		/// The iOS platform.
		/// </summary>
		iOS = 1 << 1,

		/// <summary>
		/// The standalone platform (e.g. Windows, Linux, Mac OSX).
		/// </summary>
		Standalone = 1 << 2,
	}
}
