using System;
using UnityEngine;

namespace NORLAFEN.Components.Settings
{
	/// <summary>
	/// Allows getting the runtime configuration.
	/// </summary>
	public interface ISettingsProvider
	{
		/// <summary>
		/// Gets the settings.
		/// </summary>
		/// <returns>System.Object.</returns>
		/// <param name="settingsType">Settings type.</param>
		object ReflectionGetSettings( Type settingsType );
	}
}
