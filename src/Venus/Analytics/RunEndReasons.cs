namespace NORLAFEN.Venus.Analytics
{
	/// <summary>
	/// Special analytics reason events for finishing a run.
	/// </summary>
	public enum RunEndReasons
	{
		/// <summary>
		/// Not defined yet.
		/// </summary>
		Unknown,

		/// <summary>
		/// Finished successfully with success screen and rewrads.
		/// </summary>
		Success,

		/// <summary>
		/// Clicking Exit in fail screen or skipped the ad.
		/// </summary>
		FailAndExit,

		/// <summary>
		/// e.g. better energy
		/// </summary>
		FailAndRetry,

		/// <summary>
		/// Clicking the spin wheel.
		/// </summary>
		FailButSpin,

		/// <summary>
		/// Game went into background, user left.
		/// </summary>
		Interrupted,
	}
}
