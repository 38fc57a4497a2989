using System;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// Android back event handling mode.
	/// </summary>
	[Serializable]
	public enum BackHandling
	{
		/// <summary>
		/// No back processing at all.
		/// </summary>
		None,

		/// <summary>
		/// Broadcast a pause event.
		/// </summary>
		FirePauseEvent,

		/// <summary>
		/// Quit the running application.
		/// </summary>
		QuitApplication,

		/// <summary>
		/// Sends a special message in the Android lifecycle and so.
		/// </summary>
		FireAndroidBackEvent,
	}
}
