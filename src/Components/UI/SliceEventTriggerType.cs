namespace NORLAFEN.Components.UI
{
	/// <summary>
	/// Determines the trigger type for a <see cref="SliceEvent"/>.
	/// </summary>
	public enum SliceEventTriggerType
	{
		/// <summary>
		/// When the instantiated is finished.
		/// </summary>
		OnInitialize,
		/// <summary>
		/// When beginning to slide away.
		/// </summary>
		OnPrepareShow,
		/// <summary>
		/// When the slide show is done.
		/// </summary>
		OnShown,
		/// <summary>
		/// When context is updated (after life cycle is done).
		/// </summary>
		OnUpdateContext,
		/// <summary>
		/// When the slide is fully shown on screen.
		/// </summary>
		OnViewFullyShown,
		/// <summary>
		/// When the starting sliding away.
		/// </summary>
		OnPrepareHide,
		/// <summary>
		/// When the sliding away is done.
		/// </summary>
		OnHidden,
		/// <summary>
		/// When the destroying is starting.
		/// </summary>
		OnCleanup,
	}
}
