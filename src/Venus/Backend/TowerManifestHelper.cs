/*
 * Builds the manifest download URL as
 * {baseurl}/v1.0/venus/{clientVersion}/{clientPlatform}/{clientSecret}/manifest.json. The
 * BuildInformation overload takes the backend version, the platform's string form and the build's
 * secret from the build, then forwards them to the string overload. All arguments are inserted as
 * given, without escaping.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using GameSparks.Api.Requests;

using NORLAFEN.Components.Json;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Common;

namespace NORLAFEN.Venus.Backend
{
	public static class TowerManifestHelper
	{
        private const string game = "venus";

		public static string MakeManifestURL(string baseurl, BuildInformation build)
		{
			return MakeManifestURL(baseurl, build.GetBackendVersion(), BuildInformationHelper.PlatformToString(build.Platform), build.Secret);
		}

        public static string MakeManifestURL(string baseurl, string clientVersion, string clientPlatform, string clientSecret)
        {
            return String.Format(
                    "{0}/v1.0/{1}/{2}/{3}/{4}/manifest.json",
                    baseurl,
                    game,
                    clientVersion,
                    clientPlatform,
                    clientSecret
                );
        }
	}
}
