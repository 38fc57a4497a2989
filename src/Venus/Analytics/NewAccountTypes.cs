namespace NORLAFEN.Venus.Analytics
{
	/// <summary>
	/// New account provider types.
	/// </summary>
	public enum NewAccountTypes
	{
		/// <summary>
		/// Anonymous guest.
		/// </summary>
		Guest,

		/// <summary>
		/// Linked account through Facebook.
		/// </summary>
		Facebook,

		/// <summary>
		/// Linked account in the backend.
		/// </summary>
		GameSparks,
	}
}
