/*
 * Submits the outcome of a finished run by logging the "RunEnded" event with the run's map, level,
 * character, score, stars and success flag. A nested parameter object carries the client-side
 * reward amounts. On failure the reply's error object is checked field by field, and the first
 * recognised code becomes a specific run error; anything else falls back to the default error. On
 * success the four reward sections of the script data are converted into a RunEndedResult.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Json;
using NORLAFEN.Gamespark;
using System.Collections.Generic;

namespace NORLAFEN.Venus.Backend
{
	public class GamesparkRunEnder : RunnableDeferred<RunEndedResult, Error>
	{
		/// <summary>
		/// Fields are matched to script data keys by their SerializedAs names; the item lists and
		/// the experience rewards are converted separately when the result is built.
		/// </summary>
		protected class Response
		{
            [SerializedAs("RunRewards")]
            public GamesparkCatalogItemWithAmount[] RunRewards = null;

			[SerializedAs("PlayerExperienceRewards")]
			public GamesparkCatalogItemWithAmount[] PlayerExperienceRewards = null;

            [SerializedAs("PlayerExperience")]
            public GamesparkExperienceReward PlayerExperience = null;

			[SerializedAs("CharacterExperience")]
			public GamesparkExperienceReward CharacterExperience = null;
		}

		/// <summary>
		/// All request fields are read when Sequence builds the request, so set them before the
		/// runnable starts.
		/// </summary>
		public string                               Map;
        public string                               Level;
        public string                               LevelType;
        public int                                  LevelIndex = 0;
		public string                               Character;
		public bool                                 Succeeded = false;
		public int                                  Score = 0;
        public int                                  Stars = 0;
        public ClientEndRunRewards                  EndRunRewards = null;

		protected override System.Collections.IEnumerator Sequence()
		{
			var req = new GameSparks.Api.Requests.LogEventRequest();
			req.SetEventKey("RunEnded");
			req.SetEventAttribute("Map", Map);
			req.SetEventAttribute("Level", Level);
            req.SetEventAttribute("LevelIndex", LevelIndex);
            req.SetEventAttribute("LevelType", LevelType);
			req.SetEventAttribute("Character", Character);
			// Succeeded is sent as the string "true" or "false" rather than as a bool attribute.
			req.SetEventAttribute("Succeeded", Succeeded ? "true" : "false");
			req.SetEventAttribute("Score", Score);
            req.SetEventAttribute("Stars", Stars);

            // A missing EndRunRewards is replaced by a default ClientEndRunRewards and stored back
            // on the field, so the Parameters block below can always be built, and a reused
            // instance keeps that default.
            if(EndRunRewards == null)
            {
                EndRunRewards = new ClientEndRunRewards();
            }

			// The client reward amounts travel inside one "Parameters" attribute, wrapped in
			// GSRequestData under fixed underscore-prefixed keys.
			req.SetEventAttribute("Parameters", new GameSparks.Core.GSRequestData(new Dictionary<string, object>(){
				{ "_REWARD_PLAYER_EXPERIENCE", EndRunRewards.PlayerXP },
				{ "_REWARD_CHARACTER_EXPERIENCE", EndRunRewards.CharacterXP },
				{ "_REWARD_SOFT_CURRENCY", EndRunRewards.SoftCurrency }
			}));

			var rec = new GamesparkReceiver<GameSparks.Api.Responses.LogEventResponse>();
			yield return rec.Wait(req);

			// Checks run in a fixed order: Map, Level, LevelIndex, LevelType, Score, then
			// Character. If the reply flags both Map and Score as "invalid", only RunInvalidMap is
			// reported, because the first match rejects and stops the sequence.
			if (rec.Response.HasErrors)
			{
				switch(rec.Response.Errors.GetString("Map"))
				{
				case "invalid":
					Reject(NORLAFEN.Venus.Backend.Error.RunInvalidMap);
					yield break;
				}

				switch(rec.Response.Errors.GetString("Level"))
				{
				case "invalid":
					Reject(NORLAFEN.Venus.Backend.Error.RunInvalidLevel);
					yield break;
				}

                switch (rec.Response.Errors.GetString("LevelIndex"))
                {
                    case "invalid":
                        Reject(NORLAFEN.Venus.Backend.Error.RunInvalidLevelIndex);
                        yield break;
                }

                switch (rec.Response.Errors.GetString("LevelType"))
                {
                    case "invalid":
                        Reject(NORLAFEN.Venus.Backend.Error.RunInvalidLevelType);
                        yield break;
                }

                switch (rec.Response.Errors.GetString("Score"))
				{
				case "invalid":
					Reject(NORLAFEN.Venus.Backend.Error.RunInvalidScore);
					yield break;
				}

				// Character is the only field with two recognised codes; any other value, or none,
				// falls through to the default error below.
				switch (rec.Response.Errors.GetString("Character"))
				{
				case "invalid_kind":
					Reject(NORLAFEN.Venus.Backend.Error.RunInvalidCharacter);
					yield break;

				case "not_owned":
					Reject(NORLAFEN.Venus.Backend.Error.RunCharacterNotOwned);
					yield break;
				}

				// Reached when no field carried a recognised code, including when an unrecognised
				// code appears on one of the fields checked above.
				Reject(GamesparkHelper.MakeDefaultError(rec.Response.Errors));
				yield break;
			}

			var response = GamesparkHelper.DeserializeScriptData<Response>(rec.Response);
			if (response == null)
			{
				Reject(NORLAFEN.Venus.Backend.Error.SerilizationError);
				yield break;
			}
			
			Resolve(new RunEndedResult()
			{
				RunRewardItems = GamesparkCatalogItemWithAmount.AsCatalogItems (response.RunRewards),
				PlayerExperienceRewardItems = GamesparkCatalogItemWithAmount.AsCatalogItems (response.PlayerExperienceRewards),
				PlayerExperience = GamesparkExperienceReward.AsExperienceReward (response.PlayerExperience),
				CharacterExperience = GamesparkExperienceReward.AsExperienceReward (response.CharacterExperience)
			});
		}
	}
}
