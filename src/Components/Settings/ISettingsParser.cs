using System;
using UnityEngine;

namespace NORLAFEN.Components.Settings
{
	/// <summary>
	/// Allows runtime loading of application settings.
	/// </summary>
	public interface ISettingsParser
	{
		/// <summary>
		/// Loads the specified settings type.
		/// </summary>
		/// <returns>System.Object.</returns>
		/// <param name="settingsType">Settings type.</param>
		object ReflectionReadSettings( Type settingsType );
	}
}
