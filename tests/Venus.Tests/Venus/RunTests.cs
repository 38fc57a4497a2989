using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Analytics;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;
using Object = UnityEngine.Object;

namespace Venus.Tests.Gameplay
{
	/// <summary>Runs played in the start's scene, from the menu, with the typed commands.</summary>
	public class RunTests : MetaTest
	{
		private static float Z => GameScene.Character.Motor.WorldPlacerPosition.z;

		[Fact]
		public void FiniteRunFromTheMenuEndsOnTheRainbowAndIsRegisteredRewardedAndLeftForTheMenuWhereTheNextLevelOpensWhoseWinLevelsThePlayerUp()
		{
			Start();
			SkipRunTutorials();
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
			int gained = Currency.GetBalance(CurrencyType.FluffyCash) - softCurrency;
			Assert.True(gained > 0);
			// The rewards show the currency gained and the character's experience, all of it gained in this first run.
			Assert.Matches($@"\[Rewards\] RewardWidget\(Clone\)/amountLabel: {gained} \| characterNameLabel: UfoCat \| experienceProgressLabel: (\d+)/500 \| experienceTotalGainedLabel: \+\1 \|", Screen());
			var summary = UnityEngine.Analytics.Analytics.Events.Last(e => e.Key.EndsWith("RunSummary")).Value;
			Assert.Equal((130, RunEndReasons.Success), (summary["Score"], summary["Reason"]));

			Type("click Continue");
			EngineHost.Run(10);
			Assert.False(GameScene.Get<RunStateMachine>("RunStateMachine").IsRunning);
			Assert.Equal(MetaScene.MainView, Navigation.CurrentView);
			Type("level 2");
			Assert.Contains("LevelData/levelNumberLabel: Level 2 | LevelData/levelHighScoreLabel: 0", Screen());
			Assert.Contains("goal stars: 0 of 3 won", Screen());
			// Level 2 won too: the player levels up, and after the run's rewards come the player's level and its rewards.
			Type("click PlayButton");
			EngineHost.RunUntil(() => Z < 50f);
			EngineHost.RunUntil(() => Z > 50f);
			Type("swipe left");
			EngineHost.RunUntil(() => Shown("Continue"), 3000);
			Type("click Continue");
			Assert.True(EngineHost.RunUntil(() => Shown("tapToContinueButton"), 600));
			Assert.Contains("[PlayerRewards] RewardWidget(Clone)/amountLabel: 5 | levelLabel: 2 |", Screen());
			Type("click tapToContinueButton");
			EngineHost.Run(30);
			Assert.Equal(MetaScene.MainView, Navigation.CurrentView);
			Assert.Contains("PlayerExperience/levelNumberLabel: 2 |", Screen());
			Type("level 1");
			EngineHost.RunUntil(() => Shown("labelName"), 60);
			Assert.Contains("LeaderboardEntry(Clone)/labelRank: 1 | LeaderboardEntry(Clone)/labelName: YOU! | LeaderboardEntry(Clone)/labelScore: 130 |", Screen());
			Assert.DoesNotContain("NO SCORES YET", Screen());

			// A second player of the device sees the first one's score under the first one's name.
			Done(BackendSystem.API.RegisterWithCrendentials("ada", "secret", "ada"));
			Restart();
			Type("level 1");
			EngineHost.RunUntil(() => Shown("labelName"), 60);
			Assert.Contains("LeaderboardEntry(Clone)/labelRank: 1 | LeaderboardEntry(Clone)/labelName: Player 1 | LeaderboardEntry(Clone)/labelScore: 130 |", Screen());
		}

		[Fact]
		public void DeathOffersTheReviveAndTheRunFailsWithoutIt()
		{
			Start();
			SkipRunTutorials();
			Type("play 1");
			EngineHost.RunUntil(() => Shown("DeclineRevive"), 3000);
			Assert.Contains(Logged, l => l.Contains("Killed by [DeathCause: Wall]"));

			Type("click DeclineRevive");
			EngineHost.RunUntil(() => Shown("Continue"), 600);
			Assert.Contains(Logged, l => l.Contains("Run State - Failed Run"));
			var level = GameScene.Get<MapSystem>("Map").CurrentLevelProgress;
			Assert.Equal((0, 0), (level.Score, level.Stars));

			Type("key escape"); // the back key leaves the rewards as Continue does
			EngineHost.Run(10);
			Assert.Contains(Logged, l => l.EndsWith("Event raised: RunFinished"));
			Assert.False(GameScene.Get<RunStateMachine>("RunStateMachine").IsRunning);
			Assert.Equal(MetaScene.MainView, Navigation.CurrentView);
		}

		[Fact]
		public void EndlessRunIsRevivedByTheTutorialThenExtendedByTheSpinnerForSoftCurrencyAndGoesOnUntilADeathEndsIt()
		{
			Start();
			SkipRunTutorials();
			int softCurrency = Currency.GetBalance(CurrencyType.FluffyCash);
			var alive = GameScene.Get<BoolVariable>("CharacterIsAlive");
			// As the debug menu's "Unlock ALL levels" does: the map's last level, the endless one, opens.
			Done(BackendSystem.API.UnlockLevelsInMapProgression("Map1", "normal", 2, 0));
			Done(System<ProgressionSystem>("_progressionSystem").RefreshMapProgression());
			Type("play 3");
			EngineHost.RunUntil(() => Shown("firstLevelButton"), 3000);
			Type("click firstLevelButton"); // the first revive is the tutorial's, for free
			EngineHost.RunUntil(() => alive.Value, 600);
			Assert.Equal(1, GameScene.Get<IntVariable>("ReviveCounter").Value);

			EngineHost.RunUntil(() => Shown("DeclineRevive"), 3000);
			Assert.False(Shown("firstLevelButton"));
			Type("click DeclineRevive");
			EngineHost.RunUntil(() => Shown("spinButton"), 600);
			Type("click spinButton");
			EngineHost.RunUntil(() => Shown("yesButton"), 60);
			// The spin goes on under the confirmation popup: once paid, it lays out the extension and the run goes on.
			Type("click yesButton");
			Assert.True(EngineHost.RunUntil(() => alive.Value, 900));
			Assert.Contains(Logged, l => l.EndsWith("Event raised: CharacterRevived"));
			var extendRun = GameScene.Get<ExtendRunSystem>("ExtendRun");
			Assert.Equal((softCurrency - 50, 100), (Currency.GetBalance(CurrencyType.FluffyCash), extendRun.GetCurrentPrice().Amount));
			Assert.Equal(GameScene.Get<ViewConfig>("RunView"), Navigation.CurrentView);

			var spawned = GameScene.Get<RepeatingLevelGeneratorSystem>("LevelGen").SpawnedChunkPrefabs.Select(c => c.Chunk.name).ToList();
			Assert.Equal(new[] { "Obstacle", "JumpPad" }, spawned.Take(2));
			Assert.Contains(Logged, l => l.Contains("LevelGen: Spawning Jumps"));

			// Past the extension's chunks the run goes on, on the track, until a death (into the edge) ends it with its rewards.
			EngineHost.RunUntil(() => Z > 250f, 1200);
			Assert.Equal(0f, GameScene.Character.transform.position.y, 1);
			foreach (int wait in new[] { 30, 30, 30 })
			{
				Type("swipe left");
				EngineHost.Run(wait);
			}
			Assert.True(EngineHost.RunUntil(() => Shown("DeclineRevive"), 60));
			Type("click DeclineRevive");
			EngineHost.RunUntil(() => Shown("DeclineExtendRun"), 600);
			Type("click DeclineExtendRun");
			Assert.True(EngineHost.RunUntil(() => Shown("Continue"), 600));
		}

		[Fact]
		public void TheEndlessRunsScoreShowsInTheLevelPopupsAsTheEndlessLevelsBestWithoutGoalStars()
		{
			Start();
			SkipRunTutorials();
			Done(BackendSystem.API.UnlockLevelsInMapProgression("Map1", "normal", 2, 0));
			Done(System<ProgressionSystem>("_progressionSystem").RefreshMapProgression());
			Type("play 3");
			Assert.DoesNotContain(Logged, l => l.Contains("Exception")); // the popup reads the endless level's progress, not played yet
			EngineHost.RunUntil(() => Shown("DeclineRevive"), 3000);
			Type("click DeclineRevive");
			EngineHost.RunUntil(() => Shown("DeclineExtendRun"), 600);
			Type("click DeclineExtendRun");
			EngineHost.RunUntil(() => Shown("Continue"), 600);
			int score = GameScene.Get<IntVariable>("Score").Value;
			Type("click Continue");

			Type("level 3");
			Assert.Contains($"levelHighScoreLabel: {score} |", Screen());
			Assert.Contains($"endlessScoreElements/scoreLabel: {score} | goal stars: 0 of 3 won", Screen());
		}

		[Fact]
		public void TheHudFollowsTheRunAndThePowerButtonActivatesTheCharactersMagnetThatPullsTheCoinsIn()
		{
			Start();
			SkipRunTutorials();
			Type("play 1");
			EngineHost.RunUntil(() => Z > 3f);
			string before = Screen();
			Type("click powerButton");
			Assert.Contains(Logged, l => l.EndsWith("Event raised: PowerActivated"));
			MagneticEntity pulled = null;
			Assert.True(EngineHost.RunUntil(() => (pulled = Object.FindObjectsOfType<MagneticEntity>().FirstOrDefault(coin => coin.IsMagnetized)) != null, 120));
			// The magnet pulls the coin onto the character, which picks it up well before it reaches where the coin lay.
			float lay = pulled.transform.position.z;
			Assert.True(EngineHost.RunUntil(() => pulled.Entity.SpawnState == EntityController.SpawnStateType.Despawned, 60));
			Assert.True(Z < lay - 6f);
			var score = GameScene.Get<IntVariable>("Score");
			EngineHost.RunUntil(() => score.Value > 0);

			string after = Screen();
			Assert.Contains("[RunHud] scoreLabel: 0 |", before);
			Assert.Contains($"[RunHud] scoreLabel: {score.Value} |", after);
			foreach (string slider in new[] { "overallProgressSlider", "distanceSlider" })
			{
				Assert.Contains(slider + ": 0.00", before);
				Assert.DoesNotContain(slider + ": 0.00", after);
			}
		}

		[Fact]
		public void ThePauseCountsDownBackToTheRunAndItsQuitAskedAgainAfterTheBackKeyFailsTheRunAsInterrupted()
		{
			Start();
			SkipRunTutorials();
			Type("play 1");
			EngineHost.RunUntil(() => Z > 10f);
			Type("pause");
			EngineHost.Run(1);
			Assert.Equal(("PausePopupView", 0f), (View, Time.timeScale));
			Type("click resumeButton");
			Assert.True(EngineHost.RunUntil(() => Time.timeScale == 1f && Showing("RunView"), 200));
			Assert.Contains(Logged, l => l.EndsWith("Event raised: PlayerResumedRun"));

			Type("key escape"); // the back key pauses the run
			EngineHost.Run(30);
			Type("click quitButton");
			EngineHost.Run(30);
			Assert.Equal(("ConfirmationPopup", 0f), (View, Time.timeScale)); // over the pause popup, which stays
			Type("key escape"); // and leaves the confirmation for the popup under it
			EngineHost.RunUntil(() => !Shown("yesButton"), 60);
			Assert.Equal(("PausePopupView", false, true), (View, Shown("yesButton"), Shown("quitButton")));
			Type("click quitButton");
			EngineHost.Run(1);
			Type("click yesButton");
			Assert.True(EngineHost.RunUntil(() => Shown("Continue"), 600));
			Assert.Contains(Logged, l => l.Contains("Run State - Failed Run"));
			var summary = UnityEngine.Analytics.Analytics.Events.Last(e => e.Key.EndsWith("RunSummary")).Value;
			Assert.Equal(RunEndReasons.Interrupted, summary["Reason"]);
			Type("click Continue");
			EngineHost.Run(10);
			Assert.Equal(MetaScene.MainView, Navigation.CurrentView);
			Assert.Contains("level 1: open", Screen()); // the map shows: the HUD kept under the pause popup was hidden
		}

		[Fact]
		public void TheTracksEdgeStopsASwipePastTheLastLaneAndAHitWhileStumblingKnocksTheCharacterOutWhereItIs()
		{
			Start();
			SkipRunTutorials();
			Type("play 1");
			EngineHost.RunUntil(() => Z > 3f);
			float middle = GameScene.Character.transform.position.x;
			// Into the edge twice, the second time once the character has recovered from the first.
			foreach (int wait in new[] { 30, 200, 30 })
			{
				Type("swipe left");
				EngineHost.Run(wait);
			}

			Assert.Equal(middle - WorldConstants.CellWidth, GameScene.Character.transform.position.x, 2);
			Assert.Equal(2, Logged.Count(l => l.Contains("Stumbled by [DeathCause: Wall]")));
			Assert.True(GameScene.Get<BoolVariable>("CharacterIsAlive").Value);

			// A hit while it still stumbles knocks it out: it stays where it died, and the run ends with the score it died with.
			Type("swipe left");
			Assert.True(EngineHost.RunUntil(() => Shown("DeclineRevive"), 60));
			var (position, score) = (GameScene.Character.transform.position, GameScene.Get<IntVariable>("Score").Value);
			EngineHost.Run(300);
			Assert.Equal((position, score), (GameScene.Character.transform.position, GameScene.Get<IntVariable>("Score").Value));
			Type("click DeclineRevive");
			Assert.True(EngineHost.RunUntil(() => Shown("Continue"), 600));
			var summary = UnityEngine.Analytics.Analytics.Events.Last(e => e.Key.EndsWith("RunSummary")).Value;
			Assert.Equal(score, summary["Score"]);
		}

		[Fact]
		public void TheCharacterRunsAtItsTargetSpeedJumpsRollsAfterADiveAndTheJumpPadThrowsItToThePadsHeight()
		{
			Start();
			SkipRunTutorials();
			Type("play 1");
			var motor = GameScene.Character.Motor;
			Assert.True(EngineHost.RunUntil(() => Z > 3f && Mathf.Abs(motor.Velocity.z - motor.ForwardSpeedTarget) < 0.05f, 300));
			Assert.InRange(motor.ForwardSpeedTarget, motor.Config.InitialTargetSpeed, motor.Config.FinalTargetSpeed);
			Assert.True(motor.Grounded && motor.CurrentState == motor.StateRunning);
			float ground = motor.WorldPlacerPosition.y;

			// Swiped up, it rises to its jump height, falls and runs on where it took off.
			Type("swipe up");
			float top = ground;
			bool fell = false;
			Assert.True(EngineHost.RunUntil(() =>
			{
				(top, fell) = (Mathf.Max(top, motor.WorldPlacerPosition.y), fell || motor.CurrentState == motor.StateFalling);
				return fell && motor.CurrentState == motor.StateRunning;
			}, 120));
			Assert.Equal(ground + motor.Config.DefaultJumpHeight, top, 0.2f);
			Assert.Equal(ground, motor.WorldPlacerPosition.y, 0.05f);

			// Swiped down in the air, it dives, then rolls, low, for the roll's duration.
			Type("swipe up");
			EngineHost.Run(10);
			Type("swipe down");
			Assert.True(EngineHost.RunUntil(() => motor.CurrentState == motor.StateRolling, 60));
			Assert.Equal(2 * motor.CapsuleRadius, motor.GetComponent<CapsuleCollider>().height);
			float rolled = Time.time;
			Assert.True(EngineHost.RunUntil(() => motor.CurrentState != motor.StateRolling, 120));
			Assert.InRange(Time.time - rolled, motor.Config.RollDuration, motor.Config.RollDuration + 2 * EngineHost.FrameStep);
			Assert.Same(motor.StateRunning, motor.CurrentState);
			Assert.Equal(2f, motor.GetComponent<CapsuleCollider>().height);

			// Round the obstacle and back into the middle lane, onto the jump pad: it flies along the pad's curve up to the pad's height.
			EngineHost.RunUntil(() => Z > 50f);
			Type("swipe left");
			EngineHost.RunUntil(() => Z > 95f);
			Type("swipe right");
			Assert.True(EngineHost.RunUntil(() => motor.CurrentState == motor.StateDeterministicJumping, 600));
			top = ground;
			Assert.True(EngineHost.RunUntil(() =>
			{
				top = Mathf.Max(top, motor.WorldPlacerPosition.y);
				return motor.CurrentState == motor.StateRunning;
			}, 300));
			Assert.Equal(ground + Object.FindObjectOfType<JumpPad>().Height, top, 0.05f);
		}

		[Fact]
		public void AnInRunTutorialStopsTheRunUntilContinuedAndThePowersOneActivatesThePower()
		{
			Start();
			Type("play 1");
			Assert.True(EngineHost.RunUntil(() => Shown("continueButton"), 600));
			Assert.Equal("IngameTutorialFirstPickupsView", View);
			float z = Z;
			EngineHost.Run(30);
			Assert.Equal(z, Z);
			Type("click continueButton");
			EngineHost.Run(30);
			Assert.True(Z > z);
			Assert.Equal(TutorialStepState.Completed, Account.Get.GetTutorialState(TutorialStep.FirstPickups));

			EngineHost.RunUntil(() => Z > 50f);
			Type("swipe left");
			Assert.True(EngineHost.RunUntil(() => Shown("continueButton"), 1200));
			Assert.Equal("IngamePowerTutorialView", View);
			Type("click continueButton");
			Assert.Contains(Logged, l => l.EndsWith("Event raised: PowerActivated"));
		}
	}
}
