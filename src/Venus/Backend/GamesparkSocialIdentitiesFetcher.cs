/*
 * Fetches the player's linked social identities by logging the "SocialIdentityFetch" event and
 * reading an "Identities" array from the script data. Each backend entry is copied into a
 * SocialIdentity, with UserID going to UID, DisplayName to Name and ImageURL unchanged. The
 * results are resolved as an array in the order the backend sent them.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Json;
using NORLAFEN.Gamespark;
using System.Collections.Generic;

namespace NORLAFEN.Venus.Backend
{
	public class GamesparkSocialIdentitiesFetcher : RunnableDeferred<SocialIdentity[], Error>
	{
		/// <summary>
		/// Wire-format entry for one identity; the SerializedAs names must match the keys in the
		/// backend's script data.
		/// </summary>
		protected struct GamesparkSocialIndentity
		{
			[SerializedAs("UserID")]
			public string 						UserID;

			[SerializedAs("DisplayName")]
			public string 						DisplayName;

			[SerializedAs("ImageURL")]
			public string 						ImageURL;

			public static SocialIdentity AsSocialIdentity(GamesparkSocialIndentity identity)
			{
				return new SocialIdentity()
				{
					UID = identity.UserID,
					Name = identity.DisplayName,
					ImageURL = identity.ImageURL
				};
			}

			/// <summary>
			/// Builds the output through a List and ToArray, so it has one element per input
			/// element, in input order; an empty input gives an empty array.
			/// </summary>
			public static SocialIdentity[] AsSocialIdentities(GamesparkSocialIndentity[] indentities)
			{
				var list = new List<SocialIdentity>();
				foreach (var e in indentities)
				{
					list.Add(AsSocialIdentity(e));
				}
				return list.ToArray();
			}
		}

		protected class Response
		{
			[SerializedAs("Identities")]
			public GamesparkSocialIndentity[] 	Identities = null;
		}

        public GamesparkSocialIdentitiesFetcher()
        {
        }

        protected override System.Collections.IEnumerator Sequence()
        {
            var req = new GameSparks.Api.Requests.LogEventRequest();
            req.SetEventKey("SocialIdentityFetch");

            var rec = new GamesparkReceiver<GameSparks.Api.Responses.LogEventResponse>();
            yield return rec.Wait(req);

            if (rec.Response.HasErrors)
            {
                Reject(GamesparkHelper.MakeDefaultError(rec.Response.Errors));
                yield break;
            }

            var response = GamesparkHelper.DeserializeScriptData<Response> (rec.Response);
            if (response == null)
            {
                Reject(NORLAFEN.Venus.Backend.Error.SerilizationError);
                yield break;
            }

            Resolve(GamesparkSocialIndentity.AsSocialIdentities (response.Identities));
        }
    }
}
