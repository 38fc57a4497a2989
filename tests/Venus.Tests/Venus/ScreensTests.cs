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
		public void TheStoreListsTheGoodsWithoutACharacterUnderTheHeaderOfTheirKind()
		{
			Start();
			var header = Prefab<StoreCategoryHeaderUI>(("_headerLabel", typeof(TextMeshProUGUI)));
			var good = Prefab<StoreGoodCurrencyDisplayUI>(("_currencySystem", Currency), ("_amountLabel", typeof(TextMeshProUGUI)),
				("_itemIcon", typeof(Image)), ("_priceIcon", typeof(Image)), ("_priceLabel", typeof(TextMeshProUGUI)), ("_purchaseButton", typeof(NORLAFENButton)));
			var grid = EngineHost.MakePrefab(new GameObject("Grid"));
			var store = Screen<StoreSliceUI>(("_storeSystem", Store), ("_scrollViewContent", typeof(RectTransform)),
				("_headerDisplay", header), ("_currencyDisplay", good), ("_gridLayoutPrefab", grid));

			store.GetComponent<Slice>().PrepareShow();

			var content = store.transform.Find("scrollViewContent");
			Assert.Equal(new[] { "StoreCategoryHeaderUI(Clone)", "Grid(Clone)", "StoreCategoryHeaderUI(Clone)", "Grid(Clone)" },
				content.Cast<Transform>().Select(child => child.name));
			Assert.Equal(("SHINE PACKS", "COIN PACKS"), (Text(content.GetChild(0), "headerLabel"), Text(content.GetChild(2), "headerLabel")));
			var rigid = content.GetChild(1).GetChild(0);
			var fluffy = content.GetChild(3).GetChild(0);
			Assert.Equal(("100", false), (Text(rigid, "amountLabel"), rigid.Find("priceIcon").gameObject.activeSelf));
			Assert.Equal(("2000", "10"), (Text(fluffy, "amountLabel"), Text(fluffy, "priceLabel")));
		}

		[Fact]
		public void TheEnergyDisplayShowsTheEnergyOfItsMaximumAndTheTimeToTheNextRecharge()
		{
			Start();
			var energy = System<EnergySystem>("_energySystem");
			Account.Get.PetFoodChargeInitiatedTime = DateTime.UtcNow.AddSeconds(-15.5);
			var display = Screen<EnergyDisplayUI>(("_energyVariable", MainScene.Get<object>(energy, "_energyVariable")),
				("_energySystem", energy), ("_amountLabel", typeof(TextMeshProUGUI)), ("_energyProgressBar", typeof(ProgressBar)),
				("_timerLabel", typeof(TextMeshProUGUI)), ("_timerElements", typeof(GameObject)));
			var bar = display.GetComponentInChildren<ProgressBar>();
			MainScene.Set(bar, "_fillImage", bar.gameObject.AddComponent<Image>());
			GameObject timer = display.transform.Find("timerElements").gameObject;

			display.GetComponent<Slice>().PrepareShow();
			Assert.Equal(("20 / 25", "0:00:44", true, 0.8f), (Text(display, "amountLabel"), Text(display, "timerLabel"), timer.activeSelf, bar.Value));
			energy.ConsumeEnergy(8);
			Assert.Equal("12 / 25", Text(display, "amountLabel"));
			energy.RefillToMax();
			display.GetComponent<Slice>().UpdateSlice();
			Assert.Equal(("25 / 25", "0:00:00", false), (Text(display, "amountLabel"), Text(display, "timerLabel"), timer.activeSelf));
		}

		[Fact]
		public void TheAccountPopupRefusesAnInvalidEmailAndGivesTheGuestAccountItsCredentials()
		{
			Start();
			var popup = Screen<UserAccountPopup>(("_accountSystem", Account), ("_confirmationPopupSystem", MetaScene.ConfirmationPopupSystem),
				("_thinkingOverlaySystem", ThinkingOverlay()), ("_title", typeof(TextMeshProUGUI)), ("_createContent", typeof(GameObject)),
				("_usernameField", typeof(InputField)), ("_passwordField", typeof(InputField)), ("_emailField", typeof(InputField)));
			var context = new UserAccountPopupContext { IsCreate = true };
			bool created = false;
			context.OnPopupClosed += (wasCreate, success) => created = wasCreate && success;
			popup.GetComponent<Slice>().SetNavigationContext(new NavigationContext(null, context));
			popup.GetComponent<Slice>().PrepareShow();
			Assert.Equal("ACCOUNT CREATION", Text(popup, "title"));
			void Type(string field, string text) => popup.transform.Find(field).GetComponent<InputField>().text = text;
			Type("usernameField", "venus");
			Type("passwordField", "secret");
			Type("emailField", "venus.example.com");

			popup.OnButtonClicked();
			EngineHost.RunUntil(() => UIManager.Instance.NavigationManager.IsReadyForNavigation);
			var shown = UnityEngine.Object.FindObjectOfType<ConfirmationPopupUI>();
			Assert.Equal(("INVALID EMAIL", true), (Text(shown, "headerLabel"), shown.transform.Find("ButtonElements_Ok").gameObject.activeSelf));
			PointerInput.Click(GameObject.Find("okButton"));

			Type("emailField", "player@venus.com");
			popup.OnButtonClicked();
			Assert.True(EngineHost.RunUntil(() => created));
			Assert.True(Done(BackendSystem.API.AuthenticateWithCredentials("venus", "secret")).Resolved);
		}

		[Fact]
		public void TheLeaderboardListsTheLevelsEntriesAndNamesThePlayerYou()
		{
			Start();
			Done(BackendSystem.API.EndRun("Map1", "Level1", "normal", 0, "Character_UfoCat", true, 100, 1));
			Done(MetaScene.MetaSystem.RefreshSystems(MetaSystem.RefreshConfig.SocialIdentities));
			var entry = Prefab<LeaderboardDisplayEntryFragmentUI>(("_socialSystem", System<SocialSystem>("_socialSystem")), ("_overlayYou", typeof(GameObject)),
				("_labelRank", typeof(TextMeshProUGUI)), ("_labelName", typeof(TextMeshProUGUI)), ("_labelScore", typeof(TextMeshProUGUI)), ("_imagePicture", typeof(Image)));
			var board = Screen<LeaderboardDisplayUI>(("_gameDataSystem", MetaScene.GameData), ("_leaderboardSystem", ScriptableObject.CreateInstance<LeaderboardSystem>()),
				("_entryDisplayPrefab", entry), ("_entryDisplayContent", typeof(RectTransform)), ("_labelNoEntries", typeof(GameObject)), ("_imageSpinner", typeof(GameObject)));
			var level = new PlayLevelContext { LevelInfo = new LevelInfo { MapName = "Map1", LevelType = LevelType.Normal, LevelIndex = 0 } };
			board.GetComponent<Slice>().SetNavigationContext(new NavigationContext(null, level));

			board.GetComponent<Slice>().PrepareShow();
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
