/*
 * Claims and lists achievements through GameSparks log-event requests, keyed "AchievementClaim"
 * and "AchievementFetch". Both processes reject through GamesparkHelper.MakeDefaultError when the
 * response has errors, and reject with SerilizationError when there is no script data. Otherwise
 * they convert GamesparkCatalogItemWithAmount rewards into catalog items with AsCatalogItems. The
 * claimer first maps three claim-specific codes under the "ID" error key to dedicated errors.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using NORLAFEN.Common;
using NORLAFEN.Components.Json;
using NORLAFEN.Gamespark;
using System.Collections;
using System.Collections.Generic;

namespace NORLAFEN.Venus.Backend
{
    public class GamesparkAchievementClaimer : RunnableDeferred<CatalogItemWithAmount[], Error>
    {
        /// <summary>
        /// Expected script data after a claim: the rewards granted.
        /// </summary>
        protected class Response
        {
            public GamesparkCatalogItemWithAmount[] Rewards;
        }

        //
        // RunnableDeferred
        //
        protected override IEnumerator Sequence()
        {
            var request = new LogEventRequest();
            request.SetEventKey("AchievementClaim");
            // ID must be set before the process runs. It is sent as the event attribute "ID".
            request.SetEventAttribute("ID", ID);

            var receiver = new GamesparkReceiver<LogEventResponse>();
            yield return receiver.Wait(request);

            if (receiver.Response.HasErrors)
            {
                // Only these three codes get specific errors. Any other value, or no "ID" error at
                // all, falls through to the default mapping below.
                switch (receiver.Response.Errors.GetString("ID"))
                {
                    case "not_found": Reject(Error.AchievementNotFound); yield break;
                    case "already_claimed": Reject(Error.AchievementAlreadyClaimed); yield break;
                    case "failed_to_claim": Reject(Error.AchievementFailedToClaim); yield break;
                }

                Reject(GamesparkHelper.MakeDefaultError(receiver.Response.Errors));
                yield break;
            }

            var response = GamesparkHelper.DeserializeScriptData<Response>(receiver.Response);
            // Rewards are required, so absent script data rejects instead of resolving with an
            // empty list.
            if (response == null)
            {
                Reject(Error.SerilizationError);
                yield break;
            }

            Resolve(GamesparkCatalogItemWithAmount.AsCatalogItems(response.Rewards));
        }

        //
        // Parameters
        //
        public string ID;
    }

    public class GamesparkAchievementFetcher : RunnableDeferred<Achievement[], Error>
    {
        protected class Response
        {
            /// <summary>
            /// Wire-level entry. Within Sequence the unqualified name Achievement refers to the
            /// outer domain type, not to this nested struct.
            /// </summary>
            public struct Achievement
            {
                public string ID;
                public bool Claimed;
                public GamesparkCatalogItemWithAmount[] Rewards;
            }

            public Achievement[] Achievements;
        }

        //
        // RunnableDeferred
        //
        protected override IEnumerator Sequence()
        {
            var request = new LogEventRequest();
            request.SetEventKey("AchievementFetch");

            var receiver = new GamesparkReceiver<LogEventResponse>();
            yield return receiver.Wait(request);

            if (receiver.Response.HasErrors)
            {
                Reject(GamesparkHelper.MakeDefaultError(receiver.Response.Errors));
                yield break;
            }

            var response = GamesparkHelper.DeserializeScriptData<Response>(receiver.Response);
            if (response == null)
            {
                Reject(Error.SerilizationError);
                yield break;
            }

            List<Achievement> achievments = new List<Achievement>();
            // Copies each wire entry into a domain Achievement in server order, converting its
            // rewards along the way.
            foreach (var entry in response.Achievements)
            {
                achievments.Add(new Achievement()
                {
                    ID = entry.ID,
                    Claimed = entry.Claimed,
                    Rewards = GamesparkCatalogItemWithAmount.AsCatalogItems(entry.Rewards)
                });
            }

            Resolve(achievments.ToArray());
        }
    }
}
