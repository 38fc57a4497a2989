namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	/// <summary>
	/// Allows for runtime local correction after being mirrored.
	/// </summary>
	public interface IMirrorableCallback
	{
		/// <summary>
		/// Event used for handling mirrored position correction.
		/// </summary>
		void MirrorCallback( );
	}
}
