using System;
using System.IO;
using System.Linq;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;
using Object = UnityEngine.Object;

namespace Venus.Tests.Menu
{
	/// <summary>The main menu of the start's scene: the main view on each start, the map, the level popup.</summary>
	public class MenuTests : MetaTest
	{
		private static bool MainMenuShown() => Showing("MainView") && Shown("EnergyDisplay");

		[Fact]
		public void TheFirstAndTheSecondStartShowTheMainMenuWithTheNextMapsUnlockTheGameServerSetsAndTheRefillButtonOpensTheRefillView()
		{
			Start();
			Assert.True(EngineHost.RunUntil(MainMenuShown, 120));
			Assert.Contains("EnergyDisplay/amountLabel: 20 / 25", Screen());
			Assert.Contains("FluffyCash/amountLabel: 500 | RigidCash/amountLabel: 10 | PlayerExperience/levelNumberLabel: 1 | TotalStars/text: 0 | experienceSlider", Screen());

			// The game operator turns the next map's unlock on in the game server's data, two days ahead.
			End();
			var data = Path.Combine(EngineHost.DataFolder, "gameserver-" + MetaScene.GameSparksKey + ".json");
			File.WriteAllText(data, File.ReadAllText(data).Replace("\"NextMapUnlockEnabled\":false,\"NextMapUnlockDate\":null",
				"\"NextMapUnlockEnabled\":true,\"NextMapUnlockDate\":\"" + DateTime.UtcNow.AddDays(2).ToString("o") + "\""));
			Start();
			Assert.True(EngineHost.RunUntil(MainMenuShown, 120));
			Assert.Matches(@"RigidCash/amountLabel: 10 \| PlayerExperience/levelNumberLabel: 1 \| TotalStars/text: 0 \| newMapButton/timerLabel: \d+d \d+h \d+m \|", Screen());
			Assert.Contains("[FirstLevelMapTutorial]  | buttons: firstLevelButton", Screen());
			Type("click refillButton");
			Assert.Same(GameScene.Get<ViewConfig>("RefillEnergyView"), Navigation.CurrentView);
		}

		[Fact]
		public void TheEnergyDisplayShowsTheEnergyRechargedOverTimeOfItsMaximumAndTheTimeToTheNextRecharge()
		{
			Start();
			Assert.True(EngineHost.RunUntil(MainMenuShown, 120));
			var bar = Object.FindObjectOfType<EnergyDisplayUI>().GetComponentInChildren<ProgressBar>();
			// Two recharges of a minute each, and half a minute of the next.
			Account.Get.PetFoodChargeInitiatedTime = DateTime.UtcNow.AddSeconds(-150.5);
			EngineHost.Frame();
			Assert.Contains("EnergyDisplay/amountLabel: 22 / 25 | timerElements/timerLabel: 0:00:29 |", Screen());
			Assert.Equal(0.88f, bar.Value, 3);

			System<EnergySystem>("_energySystem").RefillToMax();
			EngineHost.Frame();
			Assert.Contains("EnergyDisplay/amountLabel: 25 / 25 | FluffyCash", Screen());
		}

		[Fact]
		public void ANewPlayersMapOpensTheFirstLevelButNotTheSecondAndThePopupClosesToTheMainView()
		{
			Start();
			Assert.Contains("level 1: open, to play, 0 stars | level 2: locked, 0 stars | level 3: locked, 0 stars", Screen());
			Assert.Equal("Level 2 did not open: it is locked.", Type("level 2").Trim());
			Assert.Same(MetaScene.MainView, Navigation.CurrentView);

			Type("click firstLevelButton");
			Assert.True(EngineHost.RunUntil(() => Shown("labelNoEntries"), 60));
			Assert.Contains("LevelData/mapNameLabel: Map1 | LevelData/levelNumberLabel: Level 1 | LevelData/levelHighScoreLabel: 0 | Leaderboard/labelNoEntries: NO SCORES YET", Screen());
			Assert.Contains("goal stars: 0 of 3 won | characters: Character_UfoCat (picked) | buttons: PlayButton, CloseButton", Screen());
			Assert.Equal(TutorialStepState.Completed, System<AccountSystem>("_accountSystem").Get.GetTutorialState(TutorialStep.SelectFirstLevel));

			Type("click CloseButton");
			Assert.True(EngineHost.RunUntil(MainMenuShown, 60));
			Assert.DoesNotContain("firstLevelButton", Screen());
		}

		[Fact]
		public void TheCharacterPickedInTheLevelPopupPlaysTheRun()
		{
			Start();
			Done(BackendSystem.API.UnlockCharacter("Character_Dog"));
			Done(MetaScene.MetaSystem.RefreshSystems(MetaSystem.RefreshConfig.CharacterInventory));
			Type("level 1");
			Assert.Contains("characters: Character_UfoCat (picked), Character_Dog", Screen());

			Type("click Character_Dog");
			Assert.Contains("characters: Character_UfoCat, Character_Dog (picked)", Screen());
			Type("click PlayButton");
			EngineHost.RunUntil(() => GameScene.Get<RunStateMachine>("RunStateMachine").IsRunning, 300);
			Assert.Equal("Character_Dog", UnityEngine.Analytics.Analytics.Events.Last(e => e.Key.EndsWith("RunStarted")).Value["Character"]);
		}

		[Fact]
		public void TheChainsErrorPopupStaysOverTheSplashScreenAndEachOkRunsTheChainAgain()
		{
			string server = Path.Combine(EngineHost.DataFolder, "no-manifests");
			Start(new System.Uri(server).AbsoluteUri);
			EngineHost.Run(120);

			Assert.Same(MainScene.Get<ViewConfig>(MetaScene.ConfirmationPopupSystem, "_popupView"), Navigation.CurrentView);
			Assert.Contains("headerLabel: AN ERROR OCCURRED", Screen());
			Type("pause");
			Type("resume"); // a second refresh fails: its popup over the first
			EngineHost.Run(120);
			Type("click okButton");
			EngineHost.Run(120);
			Assert.Contains("headerLabel: AN ERROR OCCURRED", Screen());

			WriteManifest(server, "development");
			Type("click okButton");
			Assert.True(EngineHost.RunUntil(() => Bootstrapped, 600));
		}
	}
}
