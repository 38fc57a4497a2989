namespace NORLAFEN.Venus
{
	/// <summary>
	/// Special errors for how a refresh is finished.
	/// </summary>
	public enum RefreshError
	{
		/// <summary>
		/// None is zero, so a default RefreshError reports no error.
		/// </summary>
		None,
		Timeout,
		Unknown,
	}
}
