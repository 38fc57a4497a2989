/*
 * Converts manifest states to and from strings and exposes the build configuration's manifest
 * override. Parsing accepts only lowercase and capitalized names, so 'LIVE' yields Unknown.
 * Formatting writes lowercase and turns any other state into 'invalid', which parses back to
 * Unknown.
 */
using UnityEngine;
using UnityEngine.Networking;
using GameSparks.Api.Requests;

using NORLAFEN.Components.Json;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Common;



namespace NORLAFEN.Venus.Backend
{
	public static class ManifestHelper
	{
		public static ManifestState StateFromString(string value)
		{
			switch (value)
			{
			case "retired":
			case "Retired":
				return ManifestState.Retired;
			case "live":
			case "Live":
				return ManifestState.Live;
			default:
				return ManifestState.Unknown;
			}
		}

		public static string StateToString(ManifestState state)
		{
			switch (state)
			{
			case ManifestState.Retired:
				return "retired";
			case ManifestState.Live:
				return "live";
			default:
				return "invalid";
			}
		}
	}

	public static class ManifestOverride
	{
		public static bool IsEnabled
		{
			get
			{
				return BuildConfiguration.Current.ManifestOverrideEnabled;
			}
		}

		public static Manifest Manifest
		{
			get
			{
				return BuildConfiguration.Current.ManifestOverride;	
			}
		}
	}
}
