namespace NORLAFEN.Venus
{
	/// <summary>
	/// State of a tutorial step.
	/// </summary>
	public enum TutorialStepState
	{
		/// <summary>
		/// Not started.
		/// </summary>
		NotStarted,
		/// <summary>
		/// Started.
		/// </summary>
		Started,
		/// <summary>
		/// Completed.
		/// </summary>
		Completed,
	}
}
