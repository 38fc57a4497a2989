namespace NORLAFEN.Venus.Analytics
{
	/// <summary>
	/// Cause analytics related revive types.
	/// </summary>
	public enum ReviveTypes
	{
		/// <summary>
		/// Unknown revive type.
		/// </summary>
		Unknown,

		/// <summary>
		/// User went into the menu and chose revive.
		/// </summary>
		ManualRevive,

		/// <summary>
		/// App was paused for a long time, automatic revive was started.
		/// </summary>
		AutoRevive,
	}
}
