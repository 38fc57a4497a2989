using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Venus.Start
{
	/// <summary>
	/// The screens of the scene's views, as their slice prefabs hold them (blank placeholders for the art): a screen
	/// component on its slice, its labels and buttons children named after the fields that hold them.
	/// </summary>
	public static class ScreensScene
	{
		/// <summary>The confirmation popup: its header and message, Yes/No or Ok, and the Close button.</summary>
		public static ViewConfig ConfirmationPopupView()
		{
			var popup = SlicePrefab<ConfirmationPopupUI>("ConfirmationPopup", ("_headerLabel", typeof(TextMeshProUGUI)),
				("_messageLabel", typeof(TextMeshProUGUI)), ("ButtonElements_YesNo", typeof(GameObject)), ("ButtonElements_Ok", typeof(GameObject)),
				("_yesButton", typeof(NORLAFENButton)), ("_noButton", typeof(NORLAFENButton)), ("_okButton", typeof(NORLAFENButton)), ("_closeButton", typeof(NORLAFENButton)));
			Under(popup, "ButtonElements_YesNo", "yesButton", "noButton");
			Under(popup, "ButtonElements_Ok", "okButton");
			return Popup("ConfirmationPopup", popup);
		}

		/// <summary>A view of the slices, shown and hidden at once.</summary>
		public static ViewConfig View(string name, params Component[] slices)
		{
			var view = ScriptableObject.CreateInstance<ViewConfig>();
			view.name = name;
			view.Slices.AddRange(slices.Select(s => s.GetComponent<Slice>()));
			return view;
		}

		/// <summary>A popup of the slices: it shows over the view under it, with the popups' transition.</summary>
		public static ViewConfig Popup(string name, params Component[] slices)
		{
			var view = View(name, slices);
			MainScene.Set(view, "_isPopup", true);
			return MenuScene.Popup(view);
		}

		/// <summary>
		/// The run's screens on the slices of the scene's views (GameScene): the revive popup pays a revive at the cost of
		/// the revives so far, the rewards show the run's currency and the character's experience, the player's level-up
		/// has a view of its own. The run's view comes up when the run starts: the popups go back to it.
		/// </summary>
		public static void JoinRunScreens(ViewConfig mainView)
		{
			var gameData = GameScene.Get<GameDataSystem>("GameData");
			gameData.Config.ReviveCosts.AddRange(new[] { new CurrencyValue(CurrencyType.RigidCash, 5), new CurrencyValue(CurrencyType.RigidCash, 10) });

			var revive = AddScreen<RevivePopupSlice>(GameScene.Get<ViewConfig>("ReviveView").Slices[0].gameObject,
				("_reviveCounterReference", new IntReference { Variable = GameScene.Get<IntVariable>("ReviveCounter") }),
				("_onPlayerStartedRevive", GameScene.Get<EventChannel>("PlayerStartedRevive")), ("_currentScore", GameScene.Get<IntVariable>("Score")),
				("_gameDataSystem", gameData), ("_purchaseHelperSystem", GameScene.Get<PurchaseHelperSystem>("PurchaseHelper")), ("_mapSystem", GameScene.Get<MapSystem>("Map")),
				("_reviveButton", typeof(NORLAFENButton)), ("_levelNumberLabel", typeof(TextMeshProUGUI)), ("_levelNameLabel", typeof(TextMeshProUGUI)),
				("_scoreLabel", typeof(TextMeshProUGUI)), ("_revivePriceDisplay", typeof(CurrencyPriceDisplay)), ("_debugButton", typeof(GameObject)));
			Fill(revive.transform.Find("revivePriceDisplay").GetComponent<CurrencyPriceDisplay>(), ("_currencyIconImage", typeof(Image)),
				("_valueText", typeof(TextMeshProUGUI)), ("_gameDataSystem", gameData));

			var back = ScriptableObject.CreateInstance<EventChannel>();
			var widget = SlicePrefab<RewardPopupWidget>("RewardWidget", ("_amountLabel", typeof(TextMeshProUGUI)), ("_icon", typeof(Image)));
			var rewards = GameScene.Get<ViewConfig>("RewardsView").Slices[0].gameObject;
			var runRewards = AddScreen<RunRewardsUI>(rewards, ("_backHandlingEvent", back), ("_runRewardSystem", GameScene.Get<RunRewardSystem>("RunRewards")),
				("_characterInventorySystem", GameScene.Get<CharacterInventorySystem>("Characters")), ("_currencyRewardWidget", widget),
				("_currencyRewardWidgetParent", typeof(RectTransform)), ("_characterProgressElements", typeof(RectTransform)), ("_characterNameLabel", typeof(TextMeshProUGUI)),
				("_characterPortrait", typeof(Image)), ("_experienceProgressBar", typeof(ProgressBar)), ("_experienceProgressLabel", typeof(TextMeshProUGUI)),
				("_experienceTotalGainedLabel", typeof(TextMeshProUGUI)), ("_characterLevelLabel", typeof(TextMeshProUGUI)), ("_powerInfoDisplayPrimary", typeof(PowerInfoDisplayUI)),
				("_powerInfoDisplaySecondary", typeof(PowerInfoDisplayUI)), ("_tapToSkipButton", typeof(NORLAFENButton)),
				("_tapToContinueButton", rewards.transform.Find("Continue").GetComponent<NORLAFENButton>()));
			Fill(runRewards.GetComponentInChildren<ProgressBar>(), ("_fillImage", typeof(Image)));

			var levelUp = SlicePrefab<PlayerRewardsUI>("PlayerRewards", ("_backHandlingEvent", back), ("_playerRewardSystem", GameScene.Get<PlayerRewardSystem>("PlayerRewards")),
				("_currencyRewardWidget", widget), ("_currencyRewardWidgetParent", typeof(RectTransform)), ("_levelLabel", typeof(TextMeshProUGUI)),
				("_experienceSlider", typeof(Slider)), ("_tapToSkipButton", typeof(NORLAFENButton)), ("_tapToContinueButton", typeof(NORLAFENButton)));
			var goToMain = levelUp.transform.Find("tapToContinueButton").gameObject.AddComponent<SceneEvent>();
			Fill(goToMain, ("_target", goToMain.GetComponent<NORLAFENButton>()), ("_event", nameof(NORLAFENButton.OnClick)), ("_goTo", mainView), ("_raise", new EventChannel[0]));
			MainScene.Set(GameScene.Get<PlayerRewardSystem>("PlayerRewards"), "_rewardsView", View("PlayerRewardsView", levelUp));

			GameScene.On("RunStarted", GameScene.Get<ViewConfig>("RunView").NavigateToHere);
		}

		/// <summary>
		/// A slice prefab named so, holding the screen T with its fields set: a Type value is a child object named after
		/// the field, that holds a component of that type (or is that GameObject or RectTransform). The screen's Slice
		/// fields are its slice.
		/// </summary>
		public static T SlicePrefab<T>(string name, params (string field, object value)[] fields) where T : Component
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			root.AddComponent<RectTransform>();
			MainScene.Set(root.AddComponent<Slice>(), "_sliceName", name);
			return AddScreen<T>(root, fields);
		}

		/// <summary>The screen T on the root of a slice prefab, its fields set as SlicePrefab sets them.</summary>
		public static T AddScreen<T>(GameObject root, params (string field, object value)[] fields) where T : Component
		{
			var screen = root.AddComponent<T>();
			foreach (var field in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Slice)))
			{
				field.SetValue(screen, root.GetComponent<Slice>());
			}
			return Fill(screen, fields);
		}

		/// <summary>A prefab (not a slice) holding the component T, its fields set as Fill sets them.</summary>
		public static T Prefab<T>(string name, params (string field, object value)[] fields) where T : Component
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			root.AddComponent<RectTransform>();
			return Fill(root.AddComponent<T>(), fields);
		}

		/// <summary>Sets the fields of a component of a prefab; a Type value is a child object named after the field.</summary>
		public static T Fill<T>(T component, params (string field, object value)[] fields) where T : Component
		{
			foreach (var (field, value) in fields)
			{
				MainScene.Set(component, field, value is Type type ? Child(component.transform, field.TrimStart('_'), type) : value);
			}
			return component;
		}

		/// <summary>A UI child of the parent, named so: that GameObject or RectTransform, or a component of the type on it.</summary>
		public static object Child(Transform parent, string name, Type type)
		{
			var child = new GameObject(name);
			child.AddComponent<RectTransform>();
			child.transform.SetParent(parent);
			var component = type == typeof(GameObject) ? child : type == typeof(RectTransform) ? child.transform : (object)child.AddComponent(type);
			return component is NORLAFENButton button ? MenuScene.Pressable(button) : component;
		}

		public static void Under(Component screen, string parent, params string[] children)
		{
			foreach (string child in children)
			{
				screen.transform.Find(child).SetParent(screen.transform.Find(parent));
			}
		}

		/// <summary>Writes the current view and what its shown slices display: their texts, sliders and the buttons that can be clicked; then the texts the loaded scene shows outside the views.</summary>
		public static void Describe(TextWriter output)
		{
			var ui = UnityEngine.Object.FindObjectOfType<UIManager>();
			output.WriteLine($"View: {(ui != null && ui.NavigationManager.CurrentView != null ? ui.NavigationManager.CurrentView.name : "none")}");
			var slices = new List<Slice>();
			UnityEngine.Object.FindObjectOfType<SliceManager>()?.AddAllActiveSlices(slices);
			foreach (var slice in slices)
			{
				// A text of a part of the slice is named with its part: "EnergyDisplay/amountLabel".
				var texts = slice.GetComponentsInChildren<TMP_Text>().Select(t => (t.transform, t.text)).Concat(slice.GetComponentsInChildren<Text>().Select(t => (t.transform, t.text)))
					.Where(t => !string.IsNullOrEmpty(t.text))
					.Select(t => $"{(t.transform.parent == slice.transform ? "" : t.transform.parent.name + "/")}{t.transform.name}: {t.text}").Concat(MenuScene.Describe(slice)).Concat(StoreScene.Describe(slice))
					.Concat(slice.GetComponentsInChildren<Slider>().Select(s => $"{s.name}: {s.normalizedValue:0.00}"));
				var buttons = slice.GetComponentsInChildren<Clickable>().Select(b => b.name).Concat(slice.GetComponentsInChildren<Button>().Select(b => b.name));
				output.WriteLine($"[{slice.SliceName}] {string.Join(" | ", texts)}{(buttons.Any() ? " | buttons: " + string.Join(", ", buttons) : "")}");
			}
			foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.GetComponentInParent<Slice>() == null && !string.IsNullOrEmpty(t.text)))
			{
				output.WriteLine($"[{text.name}] {text.text}");
			}
		}
	}
}
