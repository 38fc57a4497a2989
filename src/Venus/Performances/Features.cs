using System;
using UnityEngine;


namespace NORLAFEN.Venus.Performances
{
	/// <summary>
	/// Flags combine with bitwise or, e.g. CharacterTrails plus PickupGlow is 2 | 4 = 6. No member
	/// is zero, so zero means no feature selected.
	/// </summary>
	[Flags]
	public enum Features
	{
		/// <summary>
		/// The character effects. All of them.
		/// </summary>
		Particles_CharacterEffects = 1 << 0,

		/// <summary>
		/// The character trails. All of them.
		/// </summary>
		Particles_CharacterTrails = 1 << 1,

		/// <summary>
		/// A glow emitter on the pickups.
		/// </summary>
		Particles_PickupGlow = 1 << 2,

		/// <summary>
		/// Particles when the pickups is growing in.
		/// </summary>
		Particles_PickupGrowth = 1 << 3,



		/// <summary>
		/// Shader driven object rimlighting.
		/// </summary>
		Shaders_ObjectRimlight = 1 << 4,



		/// <summary>
		/// Rotating pickups.
		/// </summary>
		Misc_PickupRotation = 1 << 5,
	}
}
