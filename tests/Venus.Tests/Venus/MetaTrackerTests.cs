using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Achievements;
using NORLAFEN.Venus.EventsTrackerSystem;
using UnityEngine;
using Venus.Start;
using Xunit;

namespace Venus.Tests.Meta
{
	/// <summary>The achievements system's trackers, each fed by its event channels; the progress lands in the account data.</summary>
	public class EventTrackerTests : EngineTest
	{
		private readonly AccountSystem _account = ScriptableObject.CreateInstance<AccountSystem>();
		private readonly List<AchievementConfig> _achievements = new List<AchievementConfig>();
		private AchievementsSystem _system;

		private static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject =>
			GameScene.With(ScriptableObject.CreateInstance<T>(), fields);

		private void Achievement(string id, int target, EventCriteria criteria) =>
			_achievements.Add(new AchievementConfig { ID = id, Criteria = criteria, Target = target });

		private void Track()
		{
			_system = Asset<AchievementsSystem>(("_accountSystem", _account), ("_achievements", _achievements.ToArray()));
			_system.Initialize();
		}

		private int Progress(string id) => _account.Get.AchievementsProgress[id].Progress;

		public override void Dispose()
		{
			_system?.Dispose();
			base.Dispose();
		}

		[Fact]
		public void EnergyAndCharacterTrackersCountUpToTheirTargets()
		{
			var energyConsumed = Asset<EventChannelEnergyConsumed>();
			Achievement("Energy", 10, Asset<EventCriteriaEnergyUsed>(("_dependencies", Asset<EventDependenciesEnergyUsed>(("EnergyConsumed", energyConsumed)))));
			var gameData = Asset<GameDataSystem>(("Config", MetaScene.GameConfig()));
			var listUpdated = Asset<EventChannelCharactersListUpdated>();
			var inventory = Asset<CharacterInventorySystem>(("_gameDataSystem", gameData), ("_charactersListUpdated", listUpdated));
			var characters = Asset<EventDependenciesCharacters>(("CharacterInventorySystem", inventory), ("CharactersListUpdated", listUpdated));
			Achievement("Owned", 8, Asset<EventCriteriaCharacters>(("_dependencies", characters)));
			Achievement("DogLevel2", 1, Asset<EventCriteriaCharacters>(("_dependencies", characters), ("_characterID", "Character_Dog"),
				("_characterLevel", 2), ("_context", EventCriteriaCharacters.Contexts.Level)));
			Track();

			inventory.RefreshCharacters();
			energyConsumed.Raise(new EventChannelEnergyConsumed.EventArgs { Amount = 4 });
			Assert.Equal((4, 6, 0), (Progress("Energy"), Progress("Owned"), Progress("DogLevel2")));
			energyConsumed.Raise(new EventChannelEnergyConsumed.EventArgs { Amount = 7 });
			energyConsumed.Raise(new EventChannelEnergyConsumed.EventArgs { Amount = 5 });
			var owned = inventory.GetOwnedCharacters();
			owned[1].Level = 2;
			listUpdated.Raise(new EventChannelCharactersListUpdated.EventArgs { OwnedCharacters = owned });
			Assert.Equal((10, 6, 1), (Progress("Energy"), Progress("Owned"), Progress("DogLevel2")));
		}

		[Fact]
		public void RunTrackersCountOnlyTheRunsTheirRulesAllow()
		{
			var run = new (string field, object value)[]
			{
				("RunSessionStarted", Asset<EventChannel>()), ("RunSessionFinished", Asset<EventChannel>()), ("RunFailed", Asset<EventChannel>()),
				("RunSucceeded", Asset<EventChannel>()), ("CharacterRevived", Asset<EventChannel>()),
			};
			var newRunStarted = Asset<EventChannel>();
			var pickedUp = Asset<EventChannelEntityPickedUp>();
			var levelDependencies = Asset<EventDependenciesLevelCompleted>(run);
			levelDependencies.NewRunStarted = newRunStarted;
			var pickupDependencies = Asset<EventDependenciesPickupCollected>(run);
			pickupDependencies.PickupCollected = pickedUp;
			Achievement("Levels", 2, Asset<EventCriteriaLevelCompleted>(("_dependencies", levelDependencies), ("_noRevive", true),
				("_status", EventCriteriaLevelCompleted.LevelStatus.AllowAlreadyCompletedLevels)));
			Achievement("Pickups", 2, Asset<EventCriteriaPickupCollected>(("_dependencies", pickupDependencies)));
			Track();
			void Raise(string channel) => ((EventChannel)System.Array.Find(run, r => r.field == channel).value).Raise();

			Raise("RunSessionStarted");
			pickedUp.Raise(new EventChannelEntityPickedUp.EventArgs { Color = ColorType.Red });
			Raise("RunFailed");
			newRunStarted.Raise();
			Raise("RunSessionFinished");
			Assert.Equal((1, 0), (Progress("Levels"), Progress("Pickups")));

			Raise("RunSessionStarted");
			pickedUp.Raise(new EventChannelEntityPickedUp.EventArgs { Color = ColorType.Blue });
			pickedUp.Raise(new EventChannelEntityPickedUp.EventArgs { Color = ColorType.Green });
			Raise("CharacterRevived");
			Raise("RunSessionFinished");
			Assert.Equal((1, 2), (Progress("Levels"), Progress("Pickups")));
		}
	}
}
