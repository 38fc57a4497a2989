using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	/// <summary>
	/// Each boundary asset type should have an asset config which define its spawn behaviour
	/// </summary>
	public class BoundaryAssetConfig : MonoBehaviour
	{
		/// <summary>
		/// When the owner of this object is spawned,
		/// the asset should spawn after this amount of chunks, plus some random factor (jitter) 
		/// to avoid a non geometrically pattern
		/// </summary>
		public int FirstSpawn;
		/// <summary>
		/// Counted in chunks like FirstSpawn. No range is enforced, so negative values are
		/// accepted.
		/// </summary>
		public int FirstSpawnJitter;
		/// <summary>
		/// When the owner object has been removed, and when the player pass through it,
		/// the asset should spawn after this amount of chunk interval, plus some random factor (jitter)
		/// to avoid a non geometrically interval
		/// </summary>
		public int SpawnCooldown;
		/// <summary>
		/// Also counted in chunks, with no range enforced.
		/// </summary>
		public int SpawnCooldownJitter;
	}
}
