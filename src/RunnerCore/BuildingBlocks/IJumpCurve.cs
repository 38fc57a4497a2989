using UnityEngine;


namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	/// <summary>
	/// Containes external launch data and is considered a gateway
	/// to the character controller.
	/// </summary>
	public interface IJumpCurve
	{
		/// <summary>
		/// Jump speed at the time of leving the launcher.
		/// </summary>
		/// <value>The speed.</value>
		float Speed { get; }

		/// <summary>
		/// Final height at the target.
		/// </summary>
		/// <value>The height.</value>
		float Height { get; }

		/// <summary>
		/// End offset for samey levels or lower targets. Units in meters.
		/// </summary>
		/// <value>The end offset y.</value>
		float EndOffsetY { get; }
	}
}
