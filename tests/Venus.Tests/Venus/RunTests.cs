using System.IO;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Analytics;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Gameplay
{
	/// <summary>Runs played in the start's scene, from the menu, with the typed commands.</summary>
	public class RunTests : MetaTest
	{
		private static float Z => GameScene.Character.Motor.WorldPlacerPosition.z;

		private static bool Shown(string name) => GameObject.Find(name) != null;

		private static void Type(string line) => Commands.Execute(line, TextWriter.Null);

		[Fact]
		public void FiniteRunFromTheMenuEndsOnTheRainbowAndIsRegisteredRewardedAndLeftForTheMenuWhereTheNextLevelOpens()
		{
			Start();
			int softCurrency = Currency.GetBalance(CurrencyType.FluffyCash);
			Type("play 1");
			EngineHost.RunUntil(() => Z > 50f);
			Type("swipe left");
			EngineHost.RunUntil(() => Shown("Continue"), 3000);

			Assert.Equal(130, GameScene.Get<IntVariable>("Score").Value);
			Assert.Equal(2, GameScene.Get<StarTrackerSystem>("StarTracker").GetTotalStars());
			Assert.Contains(Logged, l => l.Contains("Run State - Succeeded Run"));
			var level = GameScene.Get<MapSystem>("Map").CurrentLevelProgress;
			Assert.Equal((130, 2), (level.Score, level.Stars));
			Assert.True(Currency.GetBalance(CurrencyType.FluffyCash) > softCurrency);
			var summary = UnityEngine.Analytics.Analytics.Events.Last(e => e.Key.EndsWith("RunSummary")).Value;
			Assert.Equal((130, RunEndReasons.Success), (summary["Score"], summary["Reason"]));

			Type("click Continue");
			EngineHost.Run(10);
			Assert.False(GameScene.Get<RunStateMachine>("RunStateMachine").IsRunning);
			Assert.Equal(MetaScene.MainView, UIManager.Instance.NavigationManager.CurrentView);
			Type("level 2");
			Assert.Contains("LevelData/levelNumberLabel: Level 2 | LevelData/levelHighScoreLabel: 0", Screen());
			Assert.Contains("goal stars: 0 of 3 won", Screen());
			Type("click CloseButton");
			Type("level 1");
			EngineHost.RunUntil(() => Shown("labelName"), 60);
			Assert.Contains("labelName: YOU!", Screen());
		}

		[Fact]
		public void DeathOffersTheReviveAndTheRunFailsWithoutIt()
		{
			Start();
			Type("play 1");
			EngineHost.RunUntil(() => Shown("DeclineRevive"), 3000);
			Assert.Contains(Logged, l => l.Contains("Killed by [DeathCause: Wall]"));

			Type("click DeclineRevive");
			EngineHost.RunUntil(() => Shown("Continue"), 600);
			Assert.Contains(Logged, l => l.Contains("Run State - Failed Run"));
			var level = GameScene.Get<MapSystem>("Map").CurrentLevelProgress;
			Assert.Equal((0, 0), (level.Score, level.Stars));
		}

		[Fact]
		public void EndlessRunSchedulesSectionsAndIsRevivedThenExtendedForSoftCurrency()
		{
			Start();
			int softCurrency = Currency.GetBalance(CurrencyType.FluffyCash);
			var alive = GameScene.Get<BoolVariable>("CharacterIsAlive");
			// As the debug menu's "Unlock ALL levels" does: the map's last level, the endless one, opens.
			Done(BackendSystem.API.UnlockLevelsInMapProgression("Map1", "normal", 2, 0));
			Done(System<ProgressionSystem>("_progressionSystem").RefreshMapProgression());
			Type("play 3");
			EngineHost.RunUntil(() => Shown("DeclineRevive"), 3000);
			// As the revive popup does once the revive is paid.
			GameScene.Get<EventChannel>("PlayerStartedRevive").Raise();
			GameScene.Get<ViewConfig>("RunView").NavigateToHere();
			EngineHost.RunUntil(() => alive.Value, 600);
			Assert.Equal(1, GameScene.Get<IntVariable>("ReviveCounter").Value);

			EngineHost.RunUntil(() => Shown("DeclineRevive"), 3000);
			Type("click DeclineRevive");
			EngineHost.RunUntil(() => Shown("DeclineExtendRun"), 600);
			var extendRun = GameScene.Get<ExtendRunSystem>("ExtendRun");
			var bought = extendRun.BuyExtendRun();
			EngineHost.RunUntil(() => Shown("yesButton"), 60);
			Type("click yesButton");
			EngineHost.RunUntil(() => !bought.Pending, 600);
			Assert.Equal((softCurrency - 50, 100), (Currency.GetBalance(CurrencyType.FluffyCash), extendRun.GetCurrentPrice().Amount));
			GameScene.Get<EventChannel>("ExtendedRunReady").Raise(); // as the spinner does once the extension is laid out
			EngineHost.RunUntil(() => alive.Value, 600);

			var spawned = GameScene.Get<RepeatingLevelGeneratorSystem>("LevelGen").SpawnedChunkPrefabs.Select(c => c.Chunk.name).ToList();
			Assert.Equal(new[] { "Obstacle", "JumpPad" }, spawned.Take(2));
			Assert.Contains(Logged, l => l.Contains("LevelGen: Spawning Jumps"));
		}
	}
}
