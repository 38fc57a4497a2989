using UnityEngine;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// Describes the event which caused a character to initiate
	/// its death sequence.
	/// </summary>
	public enum DeathCauseType
	{
		/// <summary>
		/// Unkown since somehow no valid collider data was provided.
		/// </summary>
		Unknown,

		/// <summary>
		/// Collision with a wall.
		/// </summary>
		Wall,

		/// <summary>
		/// Collision with an entity.
		/// </summary>
		Entity
	}
}
