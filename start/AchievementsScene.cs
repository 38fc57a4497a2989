using NORLAFEN.Common;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Achievements;
using NORLAFEN.Venus.EventsTrackerSystem;
using UnityEngine;

namespace Venus.Start
{
	/// <summary>
	/// The achievements of the AchievementsSystem, one for each the game server knows, as their assets hold them: the
	/// criteria of each, and its dependencies joined to the scene's channels and systems. FirstRun counts the first run
	/// finished without failing (its session starts with the run, finishes when the player leaves it, a failed run is
	/// valid again once extended); FirstCharacter is complete once the player owns a second character.
	/// </summary>
	public static class AchievementsScene
	{
		public static void Join(MetaSystem metaSystem)
		{
			var run = ScriptableObject.CreateInstance<EventDependenciesLevelCompleted>();
			(run.MapSystem, run.RunSessionStarted, run.RunSessionFinished) = (GameScene.Get<MapSystem>("Map"), Channel("RunStarted"), Channel("RunFinished"));
			(run.RunFailed, run.RunSucceeded, run.CharacterRevived, run.NewRunStarted) = (Channel("RunFailed"), Channel("RunSucceeded"), Channel("CharacterRevived"), Channel("ExtendedRunReady"));
			var firstRun = Criteria<EventCriteriaLevelCompleted>("Criteria_FirstRun", ("_dependencies", run), ("_context", EventCriteriaLevelCompleted.Contexts.MultipleRuns),
				("_status", EventCriteriaLevelCompleted.LevelStatus.AllowAlreadyCompletedLevels));

			var inventory = GameScene.Get<CharacterInventorySystem>("Characters");
			var characters = ScriptableObject.CreateInstance<EventDependenciesCharacters>();
			(characters.CharacterInventorySystem, characters.CharactersListUpdated) = (inventory, MainScene.Get<EventChannelCharactersListUpdated>(inventory, "_charactersListUpdated"));
			var firstCharacter = Criteria<EventCriteriaCharacters>("Criteria_FirstCharacter", ("_dependencies", characters), ("_context", EventCriteriaCharacters.Contexts.Own),
				("_characterID", EventCriteriaCharacters.AnyCharacterValue));

			MainScene.Set(MainScene.Get<AchievementsSystem>(metaSystem, "_achievementsSystem"), "_achievements", new[]
			{
				new AchievementConfig { ID = "FirstRun", Criteria = firstRun, Target = 1, Title = "First run", Description = "Finish a level" },
				new AchievementConfig { ID = "FirstCharacter", Criteria = firstCharacter, Target = 2, Title = "First character", Description = "Get a new character" },
			});
		}

		private static EventChannel Channel(string name) => GameScene.Get<EventChannel>(name);

		private static T Criteria<T>(string name, params (string field, object value)[] fields) where T : EventCriteria
		{
			var criteria = ScriptableObject.CreateInstance<T>();
			criteria.name = name;
			return GameScene.With(criteria, fields);
		}
	}
}
