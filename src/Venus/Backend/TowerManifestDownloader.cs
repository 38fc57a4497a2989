/*
 * Downloads the client manifest from a URL with UnityWebRequest and turns the JSON reply into a
 * Manifest. Sequence checks, in order, for a network error, an HTTP error, unreadable JSON, an
 * unrecognized lifeCycle and an unparsable gamesparks service URL, and rejects with the matching
 * error. If all checks pass, it resolves with the version, the platform, the mapped state, the
 * endpoint host and the asset bundle key. The private Response class mirrors the JSON field names
 * through SerializedAs attributes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using GameSparks.Api.Requests;

using NORLAFEN.Components.Json;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Common;

namespace NORLAFEN.Venus.Backend
{
    public class TowerManifestDownloader : RunnableDeferred<Manifest, TowerManifestDownloadError>
    {
        public readonly string URL;

        public TowerManifestDownloader(string url)
        {
            URL = url;
        }

        protected override System.Collections.IEnumerator Sequence()
        {
            var request = UnityWebRequest.Get(URL);

            yield return request.SendWebRequest();

            if(request.isNetworkError)
			{
				Reject(TowerManifestDownloadError.NetworkError);
				yield break;
			}

			if (request.isHttpError)
			{
				Reject(TowerManifestDownloadError.HTTPError);
				yield break;
			}

			var response = BackendHelper.DeserializeJSON<Response>(request.downloadHandler.text);
			if (response == null)
			{
				Reject(TowerManifestDownloadError.SerializationError);
				yield break;
			}

			var clientState = ManifestState.Unknown;
			// Several backend lifecycle names collapse into the two client states; any name
			// outside these lists, including a missing one, rejects the download.
			switch (response.LifeCycle)
			{
			case "qa":
			case "planned":
			case "development":
			case "production":
				clientState = ManifestState.Live;
				break;
			case "retired":
			case "canceled":
			case "deprecated":
				clientState = ManifestState.Retired;
				break;
			default:
				Reject(TowerManifestDownloadError.InvalidLifeCycle);
				yield break;
			}

			var clientEndpoint = "undefined";
			try
			{
				// Only the host part of the service URL is kept, so a URL with a scheme, host and
				// path yields just the host. A null or malformed URL makes the Uri constructor
				// throw, which is reported as an invalid endpoint.
				clientEndpoint = new Uri(response.Services.Gamesparks).Host;
			}
			catch (Exception)
			{
				Reject(TowerManifestDownloadError.InvalidGamesparksEndpoint);
				yield break;
			}

			var clientAssetBundle = string.Empty;
			// A null key and an empty key both become the empty string in the manifest.
			if (response.AssetBundleKey != null && !string.Equals(response.AssetBundleKey, string.Empty))
			{
				clientAssetBundle = response.AssetBundleKey;
			}

			Resolve(new Manifest
			{
				Version = response.ClientVersion,
				Platform = response.ClientPlatform,
				State = clientState,
				Endpoint = clientEndpoint,
				AssetBundle = clientAssetBundle
			});

        }

        [System.Serializable]
        private class Response
        {
			[SerializedAs("clientVersion")]
			public string ClientVersion;
			[SerializedAs("clientPlatform")]
			public string ClientPlatform;
			[SerializedAs("lifeCycle")]
			public string LifeCycle;
			[SerializedAs("assetBundleKey")]
			public string AssetBundleKey;
			[SerializedAs("services")]
            public ServiceMapping Services;

			public struct ServiceMapping
			{
				[SerializedAs("gamesparks")]
				public string Gamesparks;
			}
        }
    }
}
