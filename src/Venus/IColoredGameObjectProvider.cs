using UnityEngine;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// Allows pickups to indirectly connect with game obects.
	/// </summary>
	public interface IColoredGameObjectProvider
	{
		/// <summary>
		/// Gets the game object for color.
		/// </summary>
		/// <returns>The game object for color.</returns>
		/// <param name="color">Color.</param>
		GameObject GetGameObjectForColor(ColorType color);
	}
}
