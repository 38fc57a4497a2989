namespace NORLAFEN.Components.Utilities.Tickable
{
	/// <summary>
	/// Describes an executable tickable behaviour.
	/// </summary>
	public interface ITickable
	{
		/// <summary>
		/// Gets a value indicating whether this instance is tickable.
		/// </summary>
		/// <value><c>true</c> if this instance is tickable; otherwise, <c>false</c>.</value>
		bool IsTickable { get; }

		/// <summary>
		/// Called once per game loop.
		/// </summary>
		/// <param name="isApplicationFocused">Is application focused.</param>
		/// <param name="isApplicationPaused">Is application paused.</param>
		/// <param name="deltaTime">Delta time.</param>
		void OnTick( bool isApplicationFocused, bool isApplicationPaused, float deltaTime );
	}
}
