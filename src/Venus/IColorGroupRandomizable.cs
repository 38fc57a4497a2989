using System;
using UnityEngine;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// Allows getting a randomized color group per run.
	/// </summary>
	interface IColorGroupRandomizable
	{
		/// <summary>
		/// Sets the randomized color group.
		/// </summary>
		/// <param name="type">Type.</param>
		void SetRandomizedColorGroup(ColorGroupType type);
	}
}
