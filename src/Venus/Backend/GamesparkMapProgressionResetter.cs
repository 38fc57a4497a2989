/*
 * Resets a map's progression by logging the "MapProgressionReset" event with the Map attribute,
 * then resolves with the progression returned in the script data. The flow matches the other
 * progression requests: wait on the receiver, reject on backend errors or a null deserialization,
 * otherwise convert and resolve.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Json;
using NORLAFEN.Gamespark;
using System.Collections.Generic;

namespace NORLAFEN.Venus.Backend
{
	public class GamesparkMapProgressionResetter 
		: RunnableDeferred<MapProgression, Error>
	{
		protected class Response
		{
			[SerializedAs("Progression")]
			public GamesparkMapProgression Progression = null;
		}
		
		public string 		    Map;
		public string           LevelType;

	    protected override System.Collections.IEnumerator Sequence()
		{
			var req = new GameSparks.Api.Requests.LogEventRequest();
			req.SetEventKey("MapProgressionReset");
            // Map is read here, when Sequence runs, so it must be assigned before the runnable
            // starts.
            req.SetEventAttribute("Map", Map);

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

			Resolve (GamesparkMapProgression.AsMapProgression (response.Progression));
		}
	}
}
