using System;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using NORLAFEN.Venus;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Venus.Start
{
	/// <summary>
	/// The run's screens and what the run's content holds for them, as their prefabs and assets hold them (art blank):
	/// the run view's HUD, the characters' powers, the pause popup, the extended run's spinner, the revive's and the
	/// spinner's tutorials, the in-run tutorials on the chunks, the track's edges and the back key.
	/// </summary>
	public static class RunScreens
	{
		private static ViewConfig RunView => GameScene.Get<ViewConfig>("RunView");

		public static void Build(ViewConfig mainView)
		{
			var config = GameScene.Get<GameDataSystem>("GameData").Config;
			// The colours of the streaks and the announcer's messages, blank as the art.
			config.ColorConfigs = Enum.GetValues(typeof(ColorType)).Cast<ColorType>().Select(type =>
				new GameConfig.ColorConfigTypeMapping { Type = type, Config = ScriptableObject.CreateInstance<ColorConfig>() }).ToArray();
			Array.ForEach(config.ColorConfigs, color => color.Config.PrimaryColor = Color.white);
			config.ScoreAnnouncerMessages = new[]
			{
				new GameConfig.ScoreAnnouncerMessage { Message = "NICE!", ScoreThreshold = 30 },
				new GameConfig.ScoreAnnouncerMessage { Message = "GREAT!", ScoreThreshold = 60, Scale = 1.5f },
			};
			RunHud();
			Powers(config);
			var pause = Pause();
			Offers(config);
			Tutorials(config);
			BackKey(mainView, pause);
			AudioScene.AddButtonAudio(RunView, pause);
		}

		/// <summary>
		/// A chunk's edges, as the chunk editor lays them: a slot (four cells deep) on each side of the three lanes every
		/// four cells. The theme has no art for them (the chunks spawn none).
		/// </summary>
		public static ChunkBoundarySlot[] BoundarySlots(int cells) =>
			Enumerable.Range(0, (cells + 3) / 4).SelectMany(i => new[]
			{
				new ChunkBoundarySlot { Side = ChunkBoundarySlot.SideType.Left, Offset = new Vector3i(-2, 0, i * 4) },
				new ChunkBoundarySlot { Side = ChunkBoundarySlot.SideType.Right, Offset = new Vector3i(2, 0, i * 4) },
			}).ToArray();

		/// <summary>
		/// The run view's HUD, one slice: the score with its streaks and announcer (and the endless score), the star
		/// progress, the power button, the endless multiplier, the distance and the score left to complete the level.
		/// </summary>
		private static void RunHud()
		{
			var score = GameScene.Get<IntVariable>("Score");
			var main = GameScene.Get<MainCharacterSystem>("MainCharacter");
			var map = GameScene.Get<MapSystem>("Map");
			var stars = GameScene.Get<StarTrackerSystem>("StarTracker");
			var gameData = GameScene.Get<GameDataSystem>("GameData");
			var hud = ScreensScene.SlicePrefab<RunScoreUI>("RunHud", ("_currentScore", score), ("_mainCharacterSystem", main), ("_gameDataSystem", gameData),
				("_mapSystem", map), ("_scoreLabel", typeof(TextMeshProUGUI)), ("_scoreStreakParent", typeof(RectTransform)),
				("_scoreStreakPrefab", ScreensScene.Prefab<ScoreStreakUI>("ScoreStreak", ("_gameDataSystem", gameData), ("_text", typeof(TextMeshProUGUI)))),
				("_announcer", typeof(AnnouncerUI)), ("_endlessScoreDisplay", typeof(GameObject)), ("_endlessScoreLabel", typeof(TextMeshProUGUI)));
			ScreensScene.Fill(hud.transform.Find("announcer").GetComponent<AnnouncerUI>(),
				("_messagePrefab", ScreensScene.Prefab<AnnoucerMessageUI>("AnnouncerMessage", ("MessageText", typeof(TextMeshProUGUI)))));
			Nest(hud, "endlessScoreDisplay", "endlessScoreLabel");
			var root = hud.gameObject;

			ScreensScene.AddScreen<RunGoalStarProgressUI>(root, ("_starOverallProgressRatio", GameScene.Get<FloatVariable>("StarProgress")), ("_starTrackerSystem", stars),
				("_mainCharacterSystem", main), ("_starProgressElements", typeof(GameObject)), ("_overallProgressSlider", typeof(Slider)),
				("_star1Slider", typeof(Slider)), ("_star2Slider", typeof(Slider)), ("_star3Slider", typeof(Slider)));
			Nest(hud, "starProgressElements", "overallProgressSlider", "star1Slider", "star2Slider", "star3Slider");

			ScreensScene.AddScreen<PowerButtonUI>(root, ("_mainCharacterSystem", main), ("_gameDataSystem", gameData), ("_powerButton", typeof(NORLAFENButton)),
				("_activatedPowerElements", typeof(GameObject)), ("_passivePowerElements", typeof(GameObject)), ("_powerupIcon", typeof(Image)),
				("_rechargePowerupIcon", typeof(Image)), ("_passivePowerupIcon", typeof(Image)), ("_powerReadyElements", typeof(GameObject)),
				("_powerReadyImage", typeof(Image)), ("_activatedProgressBar", typeof(ProgressBar)), ("_activatedBarParticles", typeof(ParticleSystem)),
				("_activatedBarFillFollower", typeof(RectTransform)), ("_rechargingProgressBarBackground", typeof(ProgressBar)),
				("_rechargingProgressBarPortrait", typeof(ProgressBar)), ("_rechargeFillFollower", typeof(GameObject)), ("_rechargingBarParticles", typeof(ParticleSystem)));
			foreach (var bar in root.GetComponentsInChildren<ProgressBar>())
			{
				ScreensScene.Fill(bar, ("_fillImage", typeof(Image)));
			}
			Nest(hud, "activatedPowerElements", "powerupIcon", "activatedProgressBar", "activatedBarParticles", "activatedBarFillFollower",
				"rechargingProgressBarBackground", "rechargingProgressBarPortrait", "rechargeFillFollower", "rechargePowerupIcon", "rechargingBarParticles");
			Nest(hud, "passivePowerElements", "passivePowerupIcon");
			Nest(hud, "powerReadyElements", "powerReadyImage");
			Nest(hud, "powerButton", "activatedPowerElements", "passivePowerElements", "powerReadyElements");

			var multiplier = ScriptableObject.CreateInstance<FloatVariable>();
			multiplier.name = "ScoreMultiplier";
			GameScene.Character.Score.BaseMultipier = new FloatReference { Variable = multiplier };
			var multiplierUI = ScreensScene.AddScreen<MultiplierUI>(root, ("_scoreMultiplier", multiplier), ("_mapSystem", map), ("_multiplier", typeof(GameObject)),
				("_textBinder", typeof(FormattedTextBinder)));
			ScreensScene.Fill(multiplierUI.transform.Find("textBinder").GetComponent<FormattedTextBinder>(), ("_text", typeof(TextMeshProUGUI)), ("_formatString", "x{0}"));
			Nest(hud, "multiplier", "textBinder");

			ScreensScene.AddScreen<RunCharacterDistanceUI>(root, ("_mapSystem", map), ("_mainCharacterSystem", main),
				("_levelGeneration", GameScene.Get<RepeatingLevelGeneratorSystem>("LevelGen")), ("_distanceProgressElements", typeof(GameObject)), ("_distanceSlider", typeof(Slider)));
			Nest(hud, "distanceProgressElements", "distanceSlider");

			var scoreLeft = (GameObject)ScreensScene.Child(root.transform, "scoreLeftToCompleteLevel", typeof(GameObject));
			ScreensScene.Fill(scoreLeft.AddComponent<ScoreLeftToCompleteLevelUI>(), ("_starTrackerSystem", stars), ("_currentScore", score), ("_text", typeof(TextMeshProUGUI)));
			RunView.Slices.Add(hud.GetComponent<Slice>());
		}

		/// <summary>
		/// Each character's powers: its primary power, which the power button activates, and its secondary one, always on.
		/// Across the six they use every power effect. The rewards show them.
		/// </summary>
		private static void Powers(GameConfig config)
		{
			var main = GameScene.Get<MainCharacterSystem>("MainCharacter");
			var coin = GameScene.Get<EntityType>("Coin");
			var powerUp = GameScene.Get<EntityType>("PowerUp");
			var gem = Gem(coin);
			var magnet = Config("Magnet", true, Effect<ColoredPowerEffect>(),
				Effect<ColoredMagnetPowerEffect>(("_magnetSystem", GameScene.Get<MagnetSystem>("MagnetSystem")), ("_mainCharacterSystem", main)), ColoredModel());
			var trail = Config("Trail", false, Effect<ColoredPowerEffect>(), Effect<ColoredTrailPowerEffect>(("_mainCharacterSystem", main)));
			var shield = Config("Shield", true, Effect<InvincibilityPowerEffect>(("_mainCharacter", main)), Particles<GameObjectPowerEffect>());
			var doubleJump = Config("DoubleJump", false, Effect<DoubleJumpPowerEffect>(("_mainCharacterSystem", main)));
			var slowMotion = Config("SlowMotion", true, Effect<BulletTimePowerEffect>(("_mainCharacterSystem", main)), Effect<SmokeCloudPowerEffect>(("_mainCharacterSystem", main)));
			var rainbow = Config("Rainbow", false, Particles<RainbofierPowerEffect>());
			var growth = Config("Growth", true, Effect<ColoredPowerEffect>(), Effect<ColoredGrowthPowerEffect>());
			var recolour = Config("Recolour", false, Effect<ColoredPowerEffect>(), Effect<ColorChangerPowerEffect>());
			var swap = Config("Swap", true, Effect<EntitySwapPowerEffect>(("_replacements", new[] { new EntitySwapPowerEffect.SwapEntry { Target = powerUp, Replacement = coin } })));
			var convert = Config("Convert", true, Effect<EntityConverterPowerEffect>(("_replacements", new[] { new EntityConverterPowerEffect.SwapEntry { Target = coin, Replacement = gem } })));
			var powers = new[]
			{
				(ColorType.Rainbow, magnet, trail), (ColorType.Red, shield, doubleJump), (ColorType.Yellow, slowMotion, rainbow),
				(ColorType.Blue, growth, recolour), (ColorType.Green, swap, doubleJump), (ColorType.Purple, convert, trail),
			};
			foreach (var info in GameScene.Get<ViewConfig>("RewardsView").Slices[0].GetComponentsInChildren<PowerInfoDisplayUI>())
			{
				ScreensScene.Fill(info, ("_durationLabel", typeof(TextMeshProUGUI)), ("_cooldownLabel", typeof(TextMeshProUGUI)), ("_icon", typeof(Image)));
			}
			for (int i = 0; i < config.Pets.Length; i++)
			{
				config.Pets[i].PowerColor = powers[i].Item1;
				config.Pets[i].PowerUpgrades = ScriptableObject.CreateInstance<PowerUpgrades>();
				config.Pets[i].PowerUpgrades.PrimaryPowers = new[] { powers[i].Item2 };
				config.Pets[i].PowerUpgrades.SecondaryPowers = new[] { powers[i].Item3 };
			}
		}

		/// <summary>A power that the power button activates for a while (then it recharges), or one that is on all run.</summary>
		private static PowerConfig Config(string name, bool activated, params PowerEffect[] effects)
		{
			var power = ScriptableObject.CreateInstance<PowerConfig>();
			power.name = name;
			(power.DurationType, power.ActivationType) = (Power.DurationType.Permanent, activated ? Power.ActivationType.DoubleTap : Power.ActivationType.Passive);
			(power.BaseDuration, power.BaseCooldown) = (5f, 10f);
			power.EffectPrefabs = effects;
			return power;
		}

		private static PowerEffect Effect<T>(params (string field, object value)[] fields) where T : PowerEffect =>
			ScreensScene.Prefab<T>(typeof(T).Name, fields);

		private static PowerEffect Particles<T>() where T : PowerEffect =>
			Effect<T>(("_particleController", typeof(ParticleSystem)));

		/// <summary>The character's model for the power's colour: one for each colour of the levels, and the rainbow's.</summary>
		private static PowerEffect ColoredModel()
		{
			var effect = Effect<ColoredModelPowerEffect>(("_particleLoopController", typeof(ParticleSystem)));
			var colors = new[] { ColorType.Rainbow, ColorType.Red, ColorType.Yellow, ColorType.Blue };
			MainScene.Set(effect, "_models", Entries(typeof(ColoredModelPowerEffect), "ColorModels", colors.Select(color =>
				new (string, object)[] { ("Color", color), ("Model", ScreensScene.Child(effect.transform, color + "Model", typeof(GameObject))) }).ToArray()));
			return effect;
		}

		/// <summary>The gem a coin turns into: a second look of the coin prefab, which shows the subtree of its type.</summary>
		private static EntityType Gem(EntityType coin)
		{
			var gem = ScriptableObject.CreateInstance<EntityType>();
			gem.name = "Gem";
			gem.Prefab = coin.Prefab;
			var root = coin.Prefab.gameObject;
			MainScene.Set(coin.Prefab, "_validConversionTypes", new[] { coin, gem });
			var selector = root.AddComponent<EntitySubtreeSelector>();
			MainScene.Set(selector, "_entity", coin.Prefab);
			MainScene.Set(selector, "_selectors", Entries(typeof(EntitySubtreeSelector), "SelectorEntry",
				new (string, object)[] { ("Type", coin), ("SubtreeRoot", root.transform.Find("Model").gameObject) },
				new (string, object)[] { ("Type", gem), ("SubtreeRoot", ScreensScene.Child(root.transform, "GemModel", typeof(GameObject))) }));
			return gem;
		}

		/// <summary>The pause popup over the run: the run's pause opens it, its resume goes back to the run.</summary>
		private static ViewConfig Pause()
		{
			var pause = ScreensScene.SlicePrefab<PausePopupSliceUI>("PausePopup", ("_playerQuitRunEvent", GameScene.Get<EventChannel>("PlayerQuitRun")),
				("_playerResumedRunEvent", GameScene.Get<EventChannel>("PlayerResumedRun")), ("_confirmationPopupSystem", GameScene.Get<ConfirmationPopupSystem>("ConfirmationPopup")),
				("_quitButton", typeof(NORLAFENButton)), ("_resumeButton", typeof(NORLAFENButton)), ("_debugMenuButton", typeof(NORLAFENButton)),
				("_popupGraphics", typeof(GameObject)), ("_countdownElements", typeof(GameObject)), ("_countdownLabel", typeof(TextMeshProUGUI)), ("_sliceBackground", typeof(Image)));
			Nest(pause, "popupGraphics", "quitButton", "resumeButton", "debugMenuButton");
			Nest(pause, "countdownElements", "countdownLabel");
			var view = ScreensScene.Popup("PausePopupView", pause);
			GameScene.On("PlayerPausedRun", view.NavigateToHere);
			GameScene.On("PlayerResumedRun", RunView.NavigateToHere);
			return view;
		}

		/// <summary>
		/// The revive view's tutorial (a first revive for free), and the extend-run view: the spinner that pays the
		/// extended run and lays it out, the wallet of its currency, and its tutorial (a first spin for free).
		/// </summary>
		private static void Offers(GameConfig config)
		{
			var account = GameScene.Get<AccountSystem>("Account");
			var gameData = GameScene.Get<GameDataSystem>("GameData");
			var revive = ScreensScene.SlicePrefab<ReviveTutorialSlice>("ReviveTutorial", ("_onPlayerStartedRevive", GameScene.Get<EventChannel>("PlayerStartedRevive")),
				("_accountSystem", account), ("_firstLevelButton", typeof(NORLAFENButton)));
			GameScene.Get<ViewConfig>("ReviveView").Slices.Add(TutorialElements(revive, "firstLevelButton"));

			var entry = ScreensScene.Prefab<SpinEntryUI>("SpinEntry", ("_titleText", typeof(TextMeshProUGUI)));
			MainScene.Set(entry, "_ratingRoots", Enumerable.Range(1, 3).Select(i => MenuScene.Part(entry.gameObject, "rating" + i)).ToArray());
			Array.ForEach(config.ExtendRunConfig.Levels, level => level.SpinEntryPrefab = entry);

			var freeSpin = ScriptableObject.CreateInstance<EventChannel>();
			freeSpin.name = "FreeSpin";
			var view = GameScene.Get<ViewConfig>("ExtendRunView");
			var slice = view.Slices[0];
			// Cached: the spinner listens to the free spin for as long as it lives.
			MainScene.Set(slice, "_cacheType", Slice.CacheType.Cached);
			var spinner = ScreensScene.AddScreen<PityLevelSpinnerUI>(slice.gameObject, ("_freeSpinEvent", freeSpin), ("_extendRunSystem", GameScene.Get<ExtendRunSystem>("ExtendRun")),
				("_purchaseHelperSystem", GameScene.Get<PurchaseHelperSystem>("PurchaseHelper")), ("_gameData", gameData),
				("_scrollCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f))), ("_initialSpinEntryPrefab", entry),
				("_rewardBackgroundImage", typeof(Image)), ("_spinButton", typeof(NORLAFENButton)), ("_spinCurrencyImage", typeof(Image)),
				("_spinCurrencyAmount", typeof(TextMeshProUGUI)), ("_levelsScrollRect", typeof(ScrollRect)), ("_spinCurrencyPriceDisplay", typeof(CurrencyPriceDisplay)));
			var scroll = slice.transform.Find("levelsScrollRect").GetComponent<ScrollRect>();
			scroll.viewport = (RectTransform)ScreensScene.Child(scroll.transform, "viewport", typeof(RectTransform));
			scroll.content = (RectTransform)((Component)ScreensScene.Child(scroll.viewport, "content", typeof(VerticalLayoutGroup))).transform;
			ScreensScene.Fill(slice.transform.Find("spinCurrencyPriceDisplay").GetComponent<CurrencyPriceDisplay>(), ("_currencyIconImage", typeof(Image)),
				("_valueText", typeof(TextMeshProUGUI)), ("_gameDataSystem", gameData));
			ScreensScene.Fill(slice.gameObject.AddComponent<SceneEvent>(), ("_target", spinner), ("_event", nameof(PityLevelSpinnerUI.OnExtendedRunReady)),
				("_goTo", RunView), ("_raise", new[] { GameScene.Get<EventChannel>("ExtendedRunReady") }));

			var wallet = (GameObject)ScreensScene.Child(slice.transform, "extendRunCurrency", typeof(GameObject));
			var display = ScreensScene.Fill(wallet.AddComponent<CurrencyDisplay>(), ("_parentSlice", slice), ("_currencySystem", GameScene.Get<CurrencySystem>("Currency")),
				("_currencyTypeToDisplay", config.ExtendRunConfig.CostCurrency), ("_amountLabel", typeof(TextMeshProUGUI)), ("_currencyIcon", typeof(Image)));
			ScreensScene.Fill(wallet.AddComponent<ExtendRunCurrencyDisplayUI>(), ("_gameData", gameData), ("_currencyDisplay", display));

			var tutorial = ScreensScene.SlicePrefab<PitySpinnerTutorialSlice>("PitySpinnerTutorial", ("_freeSpinEvent", freeSpin), ("_accountSystem", account),
				("_freeSpinButton", typeof(NORLAFENButton)));
			view.Slices.Add(TutorialElements(tutorial, "freeSpinButton"));
		}

		/// <summary>A tutorial slice's elements, shown while its step is started: its button.</summary>
		private static Slice TutorialElements(Component tutorial, string button)
		{
			MainScene.Set(tutorial, "_tutorialActiveRoots", new[] { MenuScene.Part(tutorial.gameObject, "tutorialElements") });
			Nest(tutorial, "tutorialElements", button);
			return tutorial.GetComponent<Slice>();
		}

		/// <summary>
		/// The in-run tutorials: a trigger ahead of where each belongs (the first pickups, the first jump pad, the
		/// rainbow at the level's end) opens its popup while the step is started; the popup stops the run until continued.
		/// </summary>
		private static void Tutorials(GameConfig config)
		{
			var account = GameScene.Get<AccountSystem>("Account");
			var chunks = MainScene.Get<Chunk[]>(config.Maps[0].Levels[0].Section, "_chunks");
			Chunk Named(string name) => chunks.First(chunk => chunk.name == name);
			foreach (var (step, chunk, cell) in new[] { (TutorialStep.FirstPickups, "Start", 15), (TutorialStep.FirstEndOfLevel, "End", 10) })
			{
				var slice = ScreensScene.SlicePrefab<IngameTutorialStepSlice>("IngameTutorial" + step, ("_accountSystem", account), ("_continueButton", typeof(NORLAFENButton)),
					("_tutorialStep", step));
				AudioScene.AddButtonAudio(slice);
				Trigger(Named(chunk), cell, step, ScreensScene.Popup("IngameTutorial" + step + "View", slice));
			}
			var power = ScreensScene.SlicePrefab<IngamePowerTutorialSlice>("IngamePowerTutorial", ("_accountSystem", account),
				("_mainCharacterSystem", GameScene.Get<MainCharacterSystem>("MainCharacter")), ("_continueButton", typeof(NORLAFENButton)));
			AudioScene.AddButtonAudio(power);
			Trigger(Named("JumpPad"), 16, TutorialStep.ExplainCharacterPowers, ScreensScene.Popup("IngamePowerTutorialView", power));
		}

		/// <summary>A tutorial's trigger on a chunk prefab, at a cell of its middle lane: the character nears it some way before.</summary>
		private static void Trigger(Chunk chunk, int cell, TutorialStep step, ViewConfig view)
		{
			var trigger = new GameObject("TutorialTrigger" + step);
			trigger.transform.SetParent(chunk.transform, false);
			trigger.transform.localPosition = WorldConstants.WorldFromCellPosition(new Vector3i(0, 0, cell));
			trigger.AddComponent<ProximityTrigger>();
			var tutorial = trigger.AddComponent<TutorialTrigger>();
			MainScene.Set(tutorial, "_tutorialStep", step);
			MainScene.Set(tutorial, "_accountSystem", GameScene.Get<AccountSystem>("Account"));
			MainScene.Set(tutorial, "_turoialView", view);
		}

		/// <summary>
		/// The back key: the run pauses, the menu asks to quit, the rewards are skipped or left (their back channel), the
		/// offers and the pause popup wait for their buttons; elsewhere it goes back.
		/// </summary>
		private static void BackKey(ViewConfig mainView, ViewConfig pause)
		{
			var rewards = GameScene.Get<ViewConfig>("RewardsView");
			var back = MainScene.Get<EventChannel>(rewards.Slices[0].GetComponent<RunRewardsUI>(), "_backHandlingEvent");
			var handlerObject = new GameObject("AndroidBackHandler");
			handlerObject.SetActive(false);
			var handler = ScreensScene.Fill(handlerObject.AddComponent<AndroidBackHandler>(), ("_playerPausedRunEvent", GameScene.Get<EventChannel>("PlayerPausedRun")),
				("_backHandlingEvent", back), ("_confirmationPopupSystem", GameScene.Get<ConfirmationPopupSystem>("ConfirmationPopup")),
				("_thinkingOverlaySystem", GameScene.Get<ThinkingOverlaySystem>("ThinkingOverlay")));
			var overrides = new (ViewConfig, BackHandling)[]
			{
				(RunView, BackHandling.FirePauseEvent), (mainView, BackHandling.QuitApplication), (rewards, BackHandling.FireAndroidBackEvent),
				(MainScene.Get<ViewConfig>(GameScene.Get<PlayerRewardSystem>("PlayerRewards"), "_rewardsView"), BackHandling.FireAndroidBackEvent),
				(GameScene.Get<ViewConfig>("ReviveView"), BackHandling.None), (GameScene.Get<ViewConfig>("ExtendRunView"), BackHandling.None),
				(pause, BackHandling.None),
			};
			var list = MainScene.Get<System.Collections.IList>(handler, "_backHandlingOverrides");
			foreach (var entry in Entries(typeof(AndroidBackHandler), "ViewHandling", overrides.Select(o => new (string, object)[] { ("View", o.Item1), ("Handling", o.Item2) }).ToArray()))
			{
				list.Add(entry);
			}
			handlerObject.SetActive(true);
		}

		/// <summary>Moves the named children of the screen's root under its child named parent.</summary>
		private static void Nest(Component screen, string parent, params string[] children)
		{
			foreach (string child in children)
			{
				screen.transform.Find(child).SetParent(screen.transform.Find(parent), false);
			}
		}

		/// <summary>The entries of a component's private serializable type, each with its fields set.</summary>
		private static Array Entries(Type owner, string type, params (string field, object value)[][] entries)
		{
			var entryType = owner.GetNestedType(type, System.Reflection.BindingFlags.NonPublic);
			var array = Array.CreateInstance(entryType, entries.Length);
			for (int i = 0; i < entries.Length; i++)
			{
				object entry = Activator.CreateInstance(entryType, true);
				foreach (var (field, value) in entries[i])
				{
					MainScene.Set(entry, field, value);
				}
				array.SetValue(entry, i);
			}
			return array;
		}
	}

	/// <summary>
	/// What the scene file's persistent calls on a UnityEvent of a prefab's component (a button's OnClick, say) do
	/// (runtime listeners are not copied with a prefab): go to that view, then raise these event channels (what they
	/// start may show a view of its own).
	/// </summary>
	public class SceneEvent : MonoBehaviour
	{
		[SerializeField] private Component _target = null;
		[SerializeField] private string _event = null;
		[SerializeField] private EventChannel[] _raise = null;
		[SerializeField] private ViewConfig _goTo = null;

		private void Awake()
		{
			MainScene.Get<UnityEvent>(_target, _event).AddListener(() =>
			{
				if (_goTo != null)
				{
					_goTo.NavigateToHere();
				}
				foreach (var channel in _raise)
				{
					channel.Raise();
				}
			});
		}
	}
}
