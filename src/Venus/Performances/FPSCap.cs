using UnityEngine;
using NORLAFEN.Components.Logging;


namespace NORLAFEN.Venus.Performances
{
	/// <summary>
	/// Frame rate caps for the game.
	/// </summary>
	public enum FPSCap
	{
		/// <summary>
		/// No caps whatsoever.
		/// </summary>
		Uncapped,

		/// <summary>
		/// Cap to 60 fps.
		/// </summary>
		CapTo60,

		/// <summary>
		/// Cap to 30 fps.
		/// </summary>
		CapTo30,
	}
}
