/*
 * Lists outcomes of a tower manifest download: None, network, HTTP and serialization failures, an
 * invalid life cycle, or an invalid Gamesparks endpoint.
 */
using UnityEngine.Networking;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Venus.Backend
{
	public enum TowerManifestDownloadError
    {
        None,
        NetworkError,
        HTTPError,
        SerializationError,
        InvalidLifeCycle,
        InvalidGamesparksEndpoint,
    }
}
