using System.Collections.Generic;
using System.IO;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Venus.Start
{
	/// <summary>
	/// The main menu of the Main scene, as its slice prefabs hold it (art blank): the main view's header (energy with its
	/// refill button, both currencies, the player's level, the map's stars, the new map's button with its timer, the
	/// buttons to the store, characters, account and settings views), the map (its model from the "maps" bundle, a display
	/// per level; a touch picks a level through the map camera), the first level's tutorial, and the level popup
	/// (PlayLevelView: the level's data, goal stars, leaderboard, characters, the endless score, Close). The menu views
	/// slide and the popups scale, with the first commit's transitions; the intro exits to the main view.
	/// </summary>
	public static class MenuScene
	{
		private static ScaleTransitionConfig s_popupTransition;
		private static SlideTransitionConfig s_menuTransition;

		/// <summary>The popups' transition: they scale in and out.</summary>
		private static ScaleTransitionConfig PopupTransition => s_popupTransition != null ? s_popupTransition : s_popupTransition = Transition<ScaleTransitionConfig>("PopupTransition");

		/// <summary>The menu views' transition: they slide in from the left and out to it.</summary>
		private static SlideTransitionConfig MenuTransition => s_menuTransition != null ? s_menuTransition : s_menuTransition = Transition<SlideTransitionConfig>("MenuTransition");

		public static void Build()
		{
			var gameData = GameScene.Get<GameDataSystem>("GameData");
			foreach (var pet in gameData.Config.Pets)
			{
				pet.PrettyName = string.IsNullOrEmpty(pet.PrettyName) ? pet.name.Replace("Character_", "") : pet.PrettyName;
			}
			gameData.Config.Maps[0].MapModel = new MapModelReference("maps", "Map1Model");
			AssetBundle.Builders["Map1Model"] = () => MapModelPrefab(gameData.Config.Maps[0].Levels.Length);

			var mainView = MetaScene.MainView;
			mainView.Slices.Clear();
			mainView.Slices.AddRange(new[] { MapSlice(gameData), HeaderSlice(), TutorialSlice() });
			Menu(mainView);
			BuildPlayLevelPopup(gameData);
			foreach (var popup in new[] { GameScene.PlayLevelView, GameScene.Get<ViewConfig>("ReviveView"), GameScene.Get<ViewConfig>("ExtendRunView") })
			{
				Popup(popup);
			}
			AudioScene.AddButtonAudio(mainView, GameScene.PlayLevelView);
			GameScene.GameController.OnIntroExitedToMenu.AddListener(mainView.NavigateToHere);
			new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		}

		/// <summary>A popup view: it comes and goes with the popups' scale transition.</summary>
		public static ViewConfig Popup(ViewConfig view) => Transition(view, PopupTransition);

		/// <summary>A menu view: it comes and goes with the menu views' slide transition.</summary>
		public static ViewConfig Menu(ViewConfig view) => Transition(view, MenuTransition);

		/// <summary>
		/// The view comes and goes with the transition: each of its slices gets the animation targets the transitions move,
		/// a background and a panel (each slides with its NormalizedPositionPropagator).
		/// </summary>
		public static ViewConfig Transition(ViewConfig view, TransitionConfig transition)
		{
			foreach (var slice in view.Slices.Where(s => s.GetAnimationTargets() == null))
			{
				var targets = new List<RectTransform>();
				foreach (string name in new[] { "Background", "Panel" })
				{
					var target = (RectTransform)ScreensScene.Child(slice.transform, name, typeof(RectTransform));
					MainScene.Set(target.gameObject.AddComponent<NormalizedPositionPropagator>(), "_members", new[] { target.gameObject.AddComponent<NormalizedPositionController>() });
					targets.Add(target);
				}
				MainScene.Set(slice, "_animationTargets", ScreensScene.Fill(slice.gameObject.AddComponent<AnimationTargets>(),
					("_backgroundPanel", targets[0]), ("_defaultPanel", targets[1]), ("_allTargets", targets)));
			}
			MainScene.Set(view, "_transitionConfig", transition);
			return view;
		}

		private static T Transition<T>(string name) where T : ScriptedTransitionConfig
		{
			var transition = ScriptableObject.CreateInstance<T>();
			transition.name = name;
			MainScene.Set(transition, "_time", 0.25f);
			return transition;
		}

		/// <summary>The button with its StateSwitcher, which holds the Normal and Pressed states it shows (art blank: no targets).</summary>
		public static NORLAFENButton Pressable(NORLAFENButton button)
		{
			var states = button.gameObject.AddComponent<StateSwitcher>();
			states.AddState(NORLAFENButton.NormalStateName);
			states.AddState(NORLAFENButton.PressedStateName);
			MainScene.Set(button, "_stateSwitcher", states);
			return button;
		}

		#region Main view

		/// <summary>The map: the MapModel of the current map with a display per level, the map camera a touch goes through.</summary>
		private static Slice MapSlice(GameDataSystem gameData)
		{
			var root = SliceRoot("Map");
			// The map stands apart from the run's world, in front of its camera.
			var camera = Node(root.transform, "mapCamera", new Vector3(0f, 1000f, -12f)).AddComponent<Camera>();
			MainScene.Set(root.GetComponent<Slice>(), "_cameraList", new List<Camera> { camera });
			var config = ScriptableObject.CreateInstance<MapInteractionConfig>();
			config.ShowMode = MapInteractionConfig.ShowSetting.NoCentering;
			var display = LevelDisplayPrefab();
			var mapSystem = GameScene.Get<MapSystem>("Map");
			var setup = ScreensScene.AddScreen<MapSetupUI>(root, ("_gameDataSystem", gameData), ("_mapSystem", mapSystem),
				("_mapRoot", Node(root.transform, "mapRoot", new Vector3(0f, 1000f, 0f)).transform), ("_uiEventCamera", camera),
				("_normalLevelDisplayPrefab", display), ("_bonusLevelDisplayPrefab", display));
			var levels = ScreensScene.AddScreen<LevelDisplayInteractionUI>(root, ("_mapCamera", camera));
			var map = ScreensScene.AddScreen<MapInteractionUI>(root, ("_mapSetup", setup), ("_config", config),
				("_progressionSystem", GameScene.Get<ProgressionSystem>("Progression")), ("_mapCamera", camera),
				("_previousMapButton", typeof(NORLAFENButton)), ("_nextMapButton", typeof(NORLAFENButton)));
			ScreensScene.AddScreen<MapSliceInteractionManagerUI>(root, ("_mapSetup", setup), ("_leveldisplayInteraction", levels), ("_mapInteraction", map));
			return root.GetComponent<Slice>();
		}

		/// <summary>Map1's model: a globe (the collider a finger spins) with a root per level on an arc that faces the camera.</summary>
		private static GameObject MapModelPrefab(int levels)
		{
			var root = EngineHost.MakePrefab(new GameObject("Map1Model"));
			root.AddComponent<SphereCollider>().radius = 2.5f;
			var roots = new List<Transform>();
			for (int i = 0; i < levels; i++)
			{
				float angle = (i - (levels - 1) * 0.5f) * 40f * Mathf.Deg2Rad;
				roots.Add(Node(root.transform, "Level" + (i + 1), new Vector3(Mathf.Sin(angle), 0f, -Mathf.Cos(angle)) * 3f).transform);
			}
			MainScene.Set(root.AddComponent<MapModel>(), "_levelDisplayRoots", roots);
			return root;
		}

		/// <summary>A level on the map: its number, locked, open or latest state, stars, and its collider on the UI3D layer.</summary>
		private static LevelDisplayUI LevelDisplayPrefab()
		{
			var root = EngineHost.MakePrefab(new GameObject("Level"));
			root.layer = Layers.UI3D.Value;
			var collider = root.AddComponent<BoxCollider>();
			collider.size = Vector3.one * 1.5f;
			var stars = Part(root, "stars");
			return ScreensScene.Fill(root.AddComponent<LevelDisplayUI>(), ("_numberLabel", typeof(TextMeshPro)), ("_collider", collider),
				("_scaleTargets", new[] { Part(root, "model").transform }), ("_lockedState", typeof(GameObject)), ("_unlockedState", typeof(GameObject)),
				("_latestState", typeof(GameObject)), ("_stars", new[] { 1, 2, 3 }.Select(i => Part(stars, "star" + i)).ToArray()),
				("_playLevelView", GameScene.PlayLevelView), ("_UIAudioSystem", AudioScene.UIAudio));
		}

		/// <summary>
		/// The header: energy (its refill button opens RefillEnergyView), a display per currency, the player's level, the
		/// map's stars, the new map's button and timer (shown on the new map's unlock day), and the buttons to the views
		/// of the store, the characters, the account and the settings.
		/// </summary>
		private static Slice HeaderSlice()
		{
			var root = SliceRoot("MainMenu");
			var slice = root.GetComponent<Slice>();
			var energySystem = GameScene.Get<EnergySystem>("Energy");
			var energy = Part(root, "EnergyDisplay");
			ScreensScene.Fill(energy.AddComponent<EnergyDisplayUI>(), ("_parentSlice", slice), ("_energyVariable", MainScene.Get<IntVariable>(energySystem, "_energyVariable")),
				("_energySystem", energySystem), ("_amountLabel", typeof(TextMeshProUGUI)), ("_energyProgressBar", typeof(ProgressBar)),
				("_timerElements", typeof(GameObject)), ("_timerLabel", typeof(TextMeshProUGUI)));
			ScreensScene.Fill(energy.GetComponentInChildren<ProgressBar>(), ("_fillImage", typeof(Image)));
			energy.transform.Find("timerLabel").SetParent(energy.transform.Find("timerElements"));
			ScreensScene.Fill(energy.AddComponent<OpenRefillEnergyUI>(), ("_energySystem", energySystem), ("_confirmationPopupSystem", MetaScene.ConfirmationPopupSystem),
				("_refillButton", typeof(NORLAFENButton)), ("_refillViewConfig", GameScene.Get<ViewConfig>("RefillEnergyView")));
			foreach (var currency in new[] { CurrencyType.FluffyCash, CurrencyType.RigidCash })
			{
				ScreensScene.Fill(Part(root, currency.ToString()).AddComponent<CurrencyDisplay>(), ("_parentSlice", slice), ("_currencySystem", GameScene.Get<CurrencySystem>("Currency")),
					("_currencyTypeToDisplay", currency), ("_amountLabel", typeof(TextMeshProUGUI)), ("_currencyIcon", typeof(Image)));
			}
			ScreensScene.Fill(Part(root, "PlayerExperience").AddComponent<PlayerExperienceUI>(), ("_slice", slice), ("_accountSystem", GameScene.Get<AccountSystem>("Account")),
				("_experienceSlider", typeof(Slider)), ("_levelNumberLabel", typeof(TextMeshProUGUI)));
			ScreensScene.Fill(Part(root, "TotalStars").AddComponent<TotalStarsTextUI>(), ("_slice", slice), ("_onMapChangedEvent", GameScene.Get<EventChannel>("MapChanged")),
				("_mapSystem", GameScene.Get<MapSystem>("Map")), ("_text", typeof(TextMeshProUGUI)));
			var config = MainScene.Get<ConfigSystem>(MetaScene.MetaSystem, "_configSystem");
			var newMap = ScreensScene.Fill(Part(root, "NewMap").AddComponent<NewMapUI>(), ("_system", config), ("_newMapButton", typeof(GameObject)));
			ScreensScene.Fill(newMap.transform.Find("newMapButton").gameObject.AddComponent<TimerUI>(), ("_system", config), ("_timerLabel", typeof(TextMeshProUGUI)));
			foreach (var (name, view) in new[] { ("StoreButton", GameScene.Get<ViewConfig>("StoreView")), ("CharactersButton", GameScene.Get<ViewConfig>("CharactersView")),
				("AccountButton", MetaScene.AccountView), ("SettingsButton", MetaScene.SettingsView) })
			{
				var button = (NORLAFENButton)ScreensScene.Child(root.transform, name, typeof(NORLAFENButton));
				ScreensScene.Fill(button.gameObject.AddComponent<SceneEvent>(), ("_target", button), ("_event", nameof(button.OnClick)), ("_goTo", view), ("_raise", new EventChannel[0]));
			}
			return slice;
		}

		/// <summary>The first level's tutorial: while its step is started, its button opens the first level.</summary>
		private static Slice TutorialSlice()
		{
			var tutorial = ScreensScene.SlicePrefab<FirstLevelMapTutorialSlice>("FirstLevelMapTutorial", ("_accountSystem", GameScene.Get<AccountSystem>("Account")),
				("_mapSystem", GameScene.Get<MapSystem>("Map")), ("_playLevelView", GameScene.PlayLevelView), ("_firstLevelButton", typeof(NORLAFENButton)));
			var step = Part(tutorial.gameObject, "tutorialRoot");
			tutorial.transform.Find("firstLevelButton").SetParent(step.transform);
			MainScene.Set(tutorial, "_tutorialActiveRoots", new[] { step });
			return tutorial.GetComponent<Slice>();
		}

		#endregion

		#region Level popup

		/// <summary>
		/// The level popup beside its play button: the level's map, number and high score, the stars won of its goals, its
		/// leaderboard, the owned characters to pick (a toggle each), the map's best endless score, and Close.
		/// </summary>
		private static void BuildPlayLevelPopup(GameDataSystem gameData)
		{
			var root = GameScene.PlayLevelView.Slices[0].gameObject;
			var slice = root.GetComponent<Slice>();
			var mapSystem = GameScene.Get<MapSystem>("Map");
			ScreensScene.Fill(Part(root, "LevelData").AddComponent<LevelDataDisplayUI>(), ("_slice", slice), ("_mapSystem", mapSystem),
				("_mapNameLabel", typeof(TextMeshProUGUI)), ("_levelNumberLabel", typeof(TextMeshProUGUI)), ("_levelHighScoreLabel", typeof(TextMeshProUGUI)));

			var goals = Part(root, "GoalStars");
			var starDisplay = Part(goals, "starDisplay");
			ScreensScene.Fill(goals.AddComponent<GoalStarDisplayUI>(), ("_slice", slice), ("_starDisplay", starDisplay),
				("_starImages", new[] { 1, 2, 3 }.Select(i => (Image)ScreensScene.Child(starDisplay.transform, "star" + i, typeof(Image))).ToList()));

			var entry = ScreensScene.Prefab<LeaderboardDisplayEntryFragmentUI>("LeaderboardEntry", ("_socialSystem", MainScene.Get<SocialSystem>(MetaScene.MetaSystem, "_socialSystem")),
				("_overlayYou", typeof(GameObject)), ("_labelRank", typeof(TextMeshProUGUI)), ("_labelName", typeof(TextMeshProUGUI)), ("_labelScore", typeof(TextMeshProUGUI)),
				("_imagePicture", typeof(Image)));
			var leaderboard = ScreensScene.Fill(Part(root, "Leaderboard").AddComponent<LeaderboardDisplayUI>(), ("_slice", slice), ("_gameDataSystem", gameData),
				("_leaderboardSystem", GameScene.Get<LeaderboardSystem>("Leaderboards")), ("_entryDisplayPrefab", entry), ("_entryDisplayContent", typeof(RectTransform)),
				("_labelNoEntries", typeof(GameObject)), ("_imageSpinner", typeof(GameObject)));
			leaderboard.transform.Find("labelNoEntries").gameObject.AddComponent<TextMeshProUGUI>().text = "NO SCORES YET";

			var character = ScreensScene.Prefab<CharacterSelectionDisplayUI>("CharacterEntry", ("_characterIconImage", typeof(Image)), ("_nameText", typeof(TextMeshProUGUI)),
				("_costText", typeof(TextMeshProUGUI)), ("_toggleButton", typeof(Toggle)), ("_levelText", typeof(TextMeshProUGUI)));
			var characters = ScreensScene.Fill(Part(root, "Characters").AddComponent<CharacterSelectionUI>(), ("_slice", slice), ("_accountSystem", GameScene.Get<AccountSystem>("Account")),
				("_characterInventorySystem", GameScene.Get<CharacterInventorySystem>("Characters")), ("_mapSystem", mapSystem), ("_characterDisplayPrefab", character),
				("_scrollRect", typeof(ScrollRect)), ("_toggleGroup", typeof(ToggleGroup)));
			MainScene.Set(characters, "_scrollViewContent", ScreensScene.Child(characters.transform.Find("scrollRect"), "scrollViewContent", typeof(RectTransform)));

			var endless = ScreensScene.Fill(Part(root, "EndlessScore").AddComponent<EndlessLevelScoreUI>(), ("_slice", slice), ("_mapSystem", mapSystem),
				("_endlessScoreElements", typeof(GameObject)), ("_scoreLabel", typeof(TextMeshProUGUI)));
			endless.transform.Find("scoreLabel").SetParent(endless.transform.Find("endlessScoreElements"));

			var close = (NORLAFENButton)ScreensScene.Child(root.transform, "CloseButton", typeof(NORLAFENButton));
			ScreensScene.Fill(root.AddComponent<CloseButton>(), ("_slice", slice), ("_closeButton", close));
		}

		/// <summary>
		/// A finger on level number's display on the shown map, down and up where the map camera shows it, as the map's
		/// LevelDisplayInteractionUI takes it: a locked level's display takes no touch. True once the level's popup is shown.
		/// </summary>
		public static bool OpenLevel(int number, TextWriter output)
		{
			MapSetupUI map = null;
			int stillFrames = 0;
			// The map takes touches once it is shown and its model loaded, its show animation over: its scale stays one.
			bool IsShown()
			{
				map = Object.FindObjectOfType<MapSetupUI>();
				stillFrames = map != null && map.HasLoadedMapModel && map.MapModel.transform.localScale == Vector3.one
					&& UIManager.Instance.NavigationManager.IsReadyForNavigation ? stillFrames + 1 : 0;
				return stillFrames > 1;
			}
			// Once the game is up, a view other than the main view shows no map.
			EngineHost.RunUntil(() => IsShown() || !MainScene.Bootstrap.IsRefreshing && UIManager.Instance.NavigationManager.CurrentView != MetaScene.MainView, 600);
			var display = stillFrames > 1 ? map.AllLevelDisplays.Find(d => d.LevelInfo.LevelType == LevelType.Normal && d.LevelInfo.LevelIndex == number - 1) : null;
			if (display == null)
			{
				output.WriteLine($"The map shows no level {number}: the main view shows the map, with its levels 1 to {(map != null ? map.AllLevelDisplays.Count : 0)}.");
				return false;
			}
			Vector2 point = MainScene.Get<Camera>(map.GetComponent<LevelDisplayInteractionUI>(), "_mapCamera").WorldToScreenPoint(display.transform.position);
			Input.QueueTouch(TouchPhase.Began, point);
			Input.QueueTouch(TouchPhase.Ended, point);
			var navigation = UIManager.Instance.NavigationManager;
			if (EngineHost.RunUntil(() => navigation.CurrentView == GameScene.PlayLevelView && navigation.IsReadyForNavigation, 60))
			{
				return true;
			}
			output.WriteLine($"Level {number} did not open{(display.LevelInfo.Locked ? ": it is locked" : "")}.");
			return false;
		}

		/// <summary>
		/// An object `click` can tap: the active GameObject named so, the toggle of the shown character of that ID, or the
		/// purchase button of the shown store good of that ID.
		/// </summary>
		public static GameObject Find(string name) => GameObject.Find(name) ??
			Object.FindObjectsOfType<CharacterSelectionDisplayUI>().FirstOrDefault(c => c.CharacterID == name)?.Toggle.gameObject ?? StoreScene.Find(name);

		#endregion

		/// <summary>What a shown slice displays beside its texts: the map's levels, the goal stars won, the characters to pick.</summary>
		public static IEnumerable<string> Describe(Slice slice)
		{
			foreach (var level in slice.GetComponentsInChildren<LevelDisplayUI>())
			{
				bool IsActive(string state) => MainScene.Get<GameObject>(level, state).activeSelf;
				string state = IsActive("_lockedState") ? "locked" : IsActive("_latestState") ? "open, to play" : "open";
				yield return $"level {level.LevelInfo.LevelIndex + 1}: {state}, {MainScene.Get<GameObject[]>(level, "_stars").Count(star => star.activeSelf)} stars";
			}
			foreach (var goals in slice.GetComponentsInChildren<GoalStarDisplayUI>())
			{
				var stars = MainScene.Get<List<Image>>(goals, "_starImages");
				yield return $"goal stars: {stars.Count(star => star.gameObject.activeInHierarchy)} of {stars.Count} won";
			}
			var characters = slice.GetComponentsInChildren<CharacterSelectionDisplayUI>();
			if (characters.Length > 0)
			{
				yield return "characters: " + string.Join(", ", characters.Select(c => c.CharacterID + (c.IsSelected ? " (picked)" : "")));
			}
		}

		private static GameObject SliceRoot(string name)
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			root.AddComponent<RectTransform>();
			MainScene.Set(root.AddComponent<Slice>(), "_sliceName", name);
			return root;
		}

		/// <summary>A part of a slice: a UI child that holds a screen of its own.</summary>
		public static GameObject Part(GameObject parent, string name) => (GameObject)ScreensScene.Child(parent.transform, name, typeof(GameObject));

		private static GameObject Node(Transform parent, string name, Vector3 localPosition)
		{
			var node = new GameObject(name);
			node.transform.SetParent(parent, false);
			node.transform.localPosition = localPosition;
			return node;
		}
	}
}
