using System;
using System.IO;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Backend;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Screens
{
	/// <summary>The screens as their prefabs hold them, over the meta systems of the start.</summary>
	public class ScreensTests : MetaTest
	{
		/// <summary>A screen of the scene: an instance of its slice prefab, with a navigation context of the states.</summary>
		private static T Screen<T>(params (string field, object value)[] fields) where T : Component
		{
			var screen = UnityEngine.Object.Instantiate(ScreensScene.SlicePrefab<T>(typeof(T).Name, fields));
			screen.GetComponent<Slice>().SetNavigationContext(new NavigationContext(null));
			return screen;
		}

		private static T Prefab<T>(params (string field, object value)[] fields) where T : Component => ScreensScene.SlicePrefab<T>(typeof(T).Name, fields);

		private static ThinkingOverlaySystem ThinkingOverlay()
		{
			var overlay = Prefab<ThinkingOverlayUI>(("_spinnerImage", typeof(Image)), ("_messageLabel", typeof(TextMeshProUGUI)),
				("_messageLabelBackground", typeof(GameObject)), ("_progressBar", typeof(ProgressBar)));
			MainScene.Set(overlay.ProgressBar, "_fillImage", overlay.SpinnerImage);
			var thinking = ScriptableObject.CreateInstance<ThinkingOverlaySystem>();
			MainScene.Set(thinking, "_thinkingOverlayPrefab", overlay);
			return thinking;
		}

		private static string Text(Component screen, string child) => screen.transform.Find(child).GetComponent<TMP_Text>().text;

		[Fact]
		public void TheDebugMenuGroupsItsEntriesIntoSizedCategoriesAndAButtonShowsTheThinkingOverlayForItsTime()
		{
			var category = Prefab<DebugCategoryDisplay>(("_headerLabel", typeof(TextMeshProUGUI)), ("_content", typeof(VerticalLayoutGroup)));
			MainScene.Set(category, "_sizeTransform", category.transform);
			var button = Prefab<DebugButtonDisplay>(("_label", typeof(TextMeshProUGUI)));
			MainScene.Set(button, "_button", button.gameObject.AddComponent<NORLAFENButton>());
			var thinking = ThinkingOverlay();

			var menu = new GameObject("DebugMenu");
			menu.SetActive(false);
			var slice = menu.AddComponent<Slice>();
			menu.AddComponent<DebugStore>();
			MainScene.Set(menu.AddComponent<DebugThinkingOverlay>(), "_thinkingOverlaySystem", thinking);
			var scrollContent = (VerticalLayoutGroup)ScreensScene.Child(menu.transform, "ScrollContent", typeof(VerticalLayoutGroup));
			scrollContent.spacing = 5f;
			var debugMenu = menu.AddComponent<DebugMenuSlice>();
			MainScene.Set(debugMenu, "_debugCategoryPrefab", category);
			MainScene.Set(debugMenu, "_buttonDisplayPrefab", button);
			MainScene.Set(debugMenu, "_scrollViewContent", scrollContent);
			menu.SetActive(true);
			slice.Initialize();

			var categories = scrollContent.GetComponentsInChildren<DebugCategoryDisplay>();
			Assert.Equal(new[] { "Store", "Thinking Overlay" }, Array.ConvertAll(categories, c => c.CategoryName));
			// A category is its header and its buttons; the menu, each category and the spacing after it.
			Assert.Equal(100f + 100f, ((RectTransform)categories[0].transform).sizeDelta.y);
			Assert.Equal(100f + 5 * 100f, ((RectTransform)categories[1].transform).sizeDelta.y);
			Assert.Equal(205f + 605f, ((RectTransform)scrollContent.transform).sizeDelta.y);

			PointerInput.Click(categories[1].GetComponentsInChildren<NORLAFENButton>()[1].gameObject);
			Assert.True(thinking.IsShowing);
			Assert.Equal("TESTING! time: 0.5", UnityEngine.Object.FindObjectOfType<ThinkingOverlayUI>().MessageLabel.text);
			Assert.True(EngineHost.RunUntil(() => !thinking.IsShowing, 40));
			Assert.InRange(Time.time, 0.5f, 0.6f);
		}

		[Fact]
		public void TheMainViewsEnergyDisplayShowsTheEnergyOfItsMaximumAndTheTimeToTheNextRecharge()
		{
			Start();
			var energy = System<EnergySystem>("_energySystem");
			EngineHost.RunUntil(() => UIManager.Instance.NavigationManager.IsReadyForNavigation && UnityEngine.Object.FindObjectOfType<EnergyDisplayUI>() != null, 120);
			var display = UnityEngine.Object.FindObjectOfType<EnergyDisplayUI>();
			Account.Get.PetFoodChargeInitiatedTime = DateTime.UtcNow.AddSeconds(-15.5);
			EngineHost.Frame();
			var bar = display.GetComponentInChildren<ProgressBar>();
			var timer = display.transform.Find("timerElements");

			Assert.Equal(("20 / 25", "0:00:44", true, 0.8f), (Text(display, "amountLabel"), Text(timer, "timerLabel"), timer.gameObject.activeSelf, bar.Value));
			energy.ConsumeEnergy(8);
			Assert.Equal("12 / 25", Text(display, "amountLabel"));
			energy.RefillToMax();
			EngineHost.Frame();
			Assert.Equal(("25 / 25", "0:00:00", false), (Text(display, "amountLabel"), Text(timer, "timerLabel"), timer.gameObject.activeSelf));
		}

		[Fact]
		public void TheLevelPopupsLeaderboardListsTheLevelsEntriesAndNamesThePlayerYou()
		{
			Start();
			Done(BackendSystem.API.EndRun("Map1", "Level1", "normal", 0, "Character_UfoCat", true, 100, 1));
			Done(MetaScene.MetaSystem.RefreshSystems(MetaSystem.RefreshConfig.SocialIdentities));

			Commands.Execute("level 1", TextWriter.Null);
			var board = UnityEngine.Object.FindObjectOfType<LeaderboardDisplayUI>();
			Assert.True(EngineHost.RunUntil(() => !board.transform.Find("imageSpinner").gameObject.activeSelf));

			var shown = Assert.Single(board.transform.Find("entryDisplayContent").Cast<Transform>());
			Assert.Equal(("1", "YOU!", "100", true), (Text(shown, "labelRank"), Text(shown, "labelName"), Text(shown, "labelScore"), shown.Find("overlayYou").gameObject.activeSelf));
			Assert.False(board.transform.Find("labelNoEntries").gameObject.activeSelf);
		}

		[Fact]
		public void TheRevivePopupPaysARevivalAndTheRewardsShowWhatTheRunBrought()
		{
			Start();
			SkipRunTutorials();
			RunContextSystem.RewardsCollection brought = null;
			GameScene.Get<NORLAFEN.Venus.EventsTrackerSystem.EventChannelRunRewardsReceived>("RunRewardsReceived").OnTriggered += args => brought = args.Rewards;
			Commands.Execute("play 1", TextWriter.Null);
			Assert.True(EngineHost.RunUntil(() => GameObject.Find("reviveButton") != null, 3000));
			var revive = UnityEngine.Object.FindObjectOfType<RevivePopupSlice>();
			Assert.Equal(("Level 1", "5"), (Text(revive, "levelNumberLabel"), Text(revive.transform.Find("revivePriceDisplay"), "valueText")));

			PointerInput.Click(GameObject.Find("reviveButton"));
			EngineHost.RunUntil(() => GameObject.Find("yesButton") != null, 60);
			PointerInput.Click(GameObject.Find("yesButton"));
			Assert.True(EngineHost.RunUntil(() => GameObject.Find("Continue") != null, 3000));

			Assert.Equal((5, 1), (Currency.GetBalance(CurrencyType.RigidCash), GameScene.Get<IntVariable>("ReviveCounter").Value));
			var rewards = UnityEngine.Object.FindObjectOfType<RunRewardsUI>();
			var lastStep = brought.RunRewards.ExperienceSteps.Last();
			Assert.Equal(brought.RunRewards.Items.Single().Amount.ToString(), Text(rewards.GetComponentInChildren<RewardPopupWidget>(), "amountLabel"));
			Assert.Equal(($"+{brought.RunRewards.TotalExperienceGained}", $"{lastStep.ExperienceAfter}/{lastStep.ExperienceTarget}"),
				(Text(rewards, "experienceTotalGainedLabel"), Text(rewards, "experienceProgressLabel")));
		}
	}
}
