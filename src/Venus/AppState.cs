using UnityEngine;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// State machine states for the main menu.
	/// </summary>
	public enum AppState
	{
		/// <summary>
		/// Showing the intro trailer.
		/// </summary>
		Intro,

		/// <summary>
		/// Game main menu.
		/// </summary>
		Menu,

		/// <summary>
		/// Running mode.
		/// </summary>
		Run,
	}
}
