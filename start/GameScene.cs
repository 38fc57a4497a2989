using System;
using System.Collections.Generic;
using System.IO;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.Components.VisualStateMachine.Schematic;
using NORLAFEN.RunnerCore;
using NORLAFEN.RunnerCore.BuildingBlocks;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Analytics;
using NORLAFEN.Venus.EventsTrackerSystem;
using NORLAFEN.Venus.Performances;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Venus.Start
{
	/// <summary>
	/// The game of the Main scene: the GameController and its systems, the character with its motor, the camera, the
	/// event channels and variables, the run's two state machines (start/StateMachines, their references are the named
	/// assets here) and the content: one map of finite levels and an endless one, of chunks made of blocks, pickups, a
	/// power-up, an obstacle, a jump pad and the final rainbow. Art is left blank; the character graphics and the world
	/// theme come from the "characters" and "themes" bundles (start/AssetBundles). The screens are plain slices: the
	/// play button, the revive and extend-run offers, the rewards.
	/// </summary>
	public static class GameScene
	{
		private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		private static readonly string[] s_channels =
		{
			"PlayerStartedSelectedLevel", "RetryLevelStarted", "RunFinished", "IntroCompleted", "PlayerPausedRun", "PlayerResumedRun", "MapChanged",
			"HasLayedOutWorld", "ReachedEndOfLevel", "PlayerRevive", "PlayerStartedRevive", "PlayerDeclinedRevive", "CharacterRevived", "RunRegistered",
			"RewardsSeen", "ExtendedRunReady", "PlayerDeclinedExtendRun", "PowerActivated", "RunStarted", "RunFailed", "RunSucceeded", "ReviveOffered", "ExtendRunOffered",
			"PlayerQuitRun",
		};

		public static GameController GameController { get; private set; }
		public static NORLAFEN.Venus.CharacterInfo Character { get; private set; }
		public static ViewConfig PlayLevelView { get; private set; }

		/// <summary>A named asset of the scene: a system, an event channel, a variable, a level...</summary>
		public static T Get<T>(string name) where T : Object => (T)s_assets[name];

		public static void Build(GameDataSystem gameData, MetaSystem metaSystem, ConfirmationPopupSystem confirmationPopups, ViewConfig mainView)
		{
			s_assets.Clear();
			s_assets["GameData"] = gameData;
			s_assets["ConfirmationPopup"] = confirmationPopups;
			foreach (var (name, field) in new[] { ("Account", "_accountSystem"), ("Energy", "_energySystem"), ("Currency", "_currencySystem"),
				("Characters", "_characterInventorySystem"), ("Store", "_storeSystem"), ("Progression", "_progressionSystem") })
			{
				s_assets[name] = MainScene.Get<Object>(metaSystem, field);
			}
			foreach (string name in s_channels) Asset<EventChannel>(name);
			foreach (string name in new[] { "IsInPlaystate", "DidWatchIntro", "CharacterIsAlive", "Star1Completed", "Star2Completed", "Star3Completed" }) Asset<BoolVariable>(name);
			foreach (string name in new[] { "Score", "MoveCounter", "ReviveCounter", "ExtendCount" }) Asset<IntVariable>(name);
			Asset<EventChannelEntityPickedUp>("EntityPickedUp");
			Asset<EventChannelRunRewardsReceived>("RunRewardsReceived");

			BuildViews(mainView);
			BuildSystems(metaSystem);
			AudioScene.Build();
			BuildContent(gameData.Config);
			BuildSceneObjects();
			ScreensScene.JoinRunScreens(mainView);
			RunScreens.Build(mainView);
			AudioScene.AddButtonAudio(Get<ViewConfig>("ReviveView"), Get<ViewConfig>("ExtendRunView"), Get<ViewConfig>("RewardsView"),
				MainScene.Get<ViewConfig>(s_assets["PlayerRewards"], "_rewardsView"), MainScene.Get<ViewConfig>(confirmationPopups, "_popupView"));
			AchievementsScene.Join(metaSystem);
		}

		private static void BuildViews(ViewConfig mainView)
		{
			Asset<ViewConfig>("RunView");
			Asset<ViewConfig>("RefillEnergyView");
			Asset<ViewConfig>("NotEnoughCurrencyView");
			Asset<ViewConfig>("StoreView");
			Asset<ViewConfig>("CharactersView");
			PlayLevelView = View("PlayLevel", root => With(root.AddComponent<PlayButtonUI>(), ("_slice", root.GetComponent<Slice>()),
				("_retryLevelStartedEvent", s_assets["RetryLevelStarted"]), ("_playerStartedSelectedLevelEvent", s_assets["PlayerStartedSelectedLevel"]),
				("_gameDataSystem", s_assets["GameData"]), ("_accountSystem", s_assets["Account"]), ("_energySystem", s_assets["Energy"]),
				("_mapSystem", Asset<MapSystem>("Map")), ("_rainbowWipeSystem", Asset<RainbowWipeSystem>("RainbowWipe")),
				("_refillEnergyView", s_assets["RefillEnergyView"]), ("_playButton", Button(root, "PlayButton", null, null))));
			var run = Get<ViewConfig>("RunView");
			View("Revive", root => Button(root, "DeclineRevive", run, "PlayerDeclinedRevive"));
			View("ExtendRun", root => Button(root, "DeclineExtendRun", run, "PlayerDeclinedExtendRun"));
			View("Rewards", root => Button(root, "Continue", mainView, "RewardsSeen", "RunFinished"));
		}

		/// <summary>A view of one slice, built by build under the slice's root.</summary>
		private static ViewConfig View(string name, Action<GameObject> build)
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			var slice = With(root.AddComponent<Slice>(), ("_sliceName", name));
			build(root);
			var view = Asset<ViewConfig>(name + "View");
			view.Slices.Add(slice);
			return view;
		}

		private static NORLAFENButton Button(GameObject slice, string name, ViewConfig goTo, params string[] raise)
		{
			var go = new GameObject(name);
			go.transform.SetParent(slice.transform, false);
			var button = MenuScene.Pressable(go.AddComponent<NORLAFENButton>());
			if (raise != null)
			{
				With(go.AddComponent<SceneEvent>(), ("_target", button), ("_event", nameof(button.OnClick)), ("_goTo", goTo), ("_raise", Array.ConvertAll(raise, r => (EventChannel)s_assets[r])));
			}
			return button;
		}

		private static void BuildSystems(MetaSystem metaSystem)
		{
			With(Asset<PowerSystem>("PowerSystem"), ("_onPowerActivated", s_assets["PowerActivated"]));
			Asset<MagnetSystem>("MagnetSystem");
			Asset<PhasedRotatorSystem>("PickupRotator");
			Asset<MainCharacterSystem>("MainCharacter");
			Asset<BendShaderSystem>("BendShader");
			With(Asset<RunRewardSystem>("RunRewards"), ("_rewardsView", s_assets["RewardsView"]));
			With(Asset<PlayerRewardSystem>("PlayerRewards"), ("_rewardsView", s_assets["RewardsView"]));
			Asset<LeaderboardSystem>("Leaderboards");
			Refs<MapSystem>("Map", ("_mapChangedEvent", "MapChanged"), ("_accountSystem", "Account"), ("_progressionSystem", "Progression"), ("_gameDataSystem", "GameData"),
				("leaderboardSystem", "Leaderboards"), ("_runRewardSystem", "RunRewards"));
			With(Get<MapSystem>("Map"), ("_metaSystem", metaSystem));
			With(Asset<StarTrackerSystem>("StarTracker"), ("_mainCharacterSystem", s_assets["MainCharacter"]), ("_currentScore", s_assets["Score"]),
				("_starOverallProgressRatio", new FloatReference { Variable = Asset<FloatVariable>("StarProgress") }),
				("_goalTrackerStar1", Goal("Star1Completed")), ("_goalTrackerStar2", Goal("Star2Completed")), ("_goalTrackerStar3", Goal("Star3Completed")));
			With(Asset<RepeatingLevelGeneratorSystem>("LevelGen"), ("_entityContainer", Asset<EntityContainer>("Entities")));
			With(Asset<PurchaseHelperSystem>("PurchaseHelper"), ("_currencySystem", s_assets["Currency"]), ("_storeSystem", s_assets["Store"]),
				("_confirmationPopupSystem", s_assets["ConfirmationPopup"]), ("_notEnoughCurrencyView", s_assets["NotEnoughCurrencyView"]));
			With(Asset<ExtendRunSystem>("ExtendRun"), ("_extendCount", new IntReference { Variable = Get<IntVariable>("ExtendCount") }),
				("_gameDataSystem", s_assets["GameData"]), ("_levelGenSystem", s_assets["LevelGen"]), ("_currencySystem", s_assets["Currency"]),
				("_purchaseHelperSystem", s_assets["PurchaseHelper"]), ("_mainCharacterSystem", s_assets["MainCharacter"]));
			Refs<RunStatsTracker>("StatsTracker", ("_extendRunSystem", "ExtendRun"), ("_characterSystem", "MainCharacter"), ("_levelGenerator", "LevelGen"),
				("_onGamePaused", "PlayerPausedRun"), ("_onGameUnpaused", "PlayerResumedRun"), ("_onPlayerExtendedRun", "ExtendedRunReady"),
				("_onPlayerRetryRun", "RetryLevelStarted"), ("_onPlayerRevive", "CharacterRevived"), ("_onPowerUsed", "PowerActivated"),
				("_onReachedLevelEnd", "ReachedEndOfLevel"), ("_onRunFailed", "RunFailed"), ("_onRunStarted", "RunStarted"), ("_onRunSucceeded", "RunSucceeded"),
				("_onRewardReceived", "RunRewardsReceived"), ("_currentScore", "Score"));
			s_assets["ThinkingOverlay"] = AccountScene.ThinkingOverlay;
			With(Asset<RunContextSystem>("RunContext"), ("_mapSystem", s_assets["Map"]), ("_leaderboardSystem", s_assets["Leaderboards"]), ("_gameDataSystem", s_assets["GameData"]), ("_metaSystem", metaSystem));
			With(Get<RainbowWipeSystem>("RainbowWipe"), ("_rainbowOverlayPrefab", RainbowOverlayPrefab()));
			With(Asset<AudioSystem>("Audio"), ("_mixer", AudioScene.Mixer));
			With(Asset<RunStateMachine>("RunStateMachine"), ("_mapSystem", s_assets["Map"]), ("_gameData", s_assets["GameData"]),
				("_mainCharacterSystem", s_assets["MainCharacter"]), ("_starTrackerSystem", s_assets["StarTracker"]), ("_levelGen", s_assets["LevelGen"]),
				("_runStateMachineSchematicContainer", Schematic("RunStateMachine")), ("_endlessRunStateMachineSchematicContainer", Schematic("EndlessRunStateMachine")));
		}

		private static ScoreGoalTracker Goal(string variable) =>
			With(new ScoreGoalTracker(), ("_levelGoalCompleted", BoolRef(variable)));

		private static BoolReference BoolRef(string variable)
		{
			object reference = new BoolReference();
			MainScene.Set(reference, "_variable", s_assets[variable]);
			return (BoolReference)reference;
		}

		/// <summary>A run state machine's container, as its asset holds it: the schematic's JSON and the references it names.</summary>
		private static StateMachineSchematicContainer Schematic(string name)
		{
			var container = Asset<StateMachineSchematicContainer>(name + "Schematic");
			((IStateMachineSchematicContainerInternal)container).Json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StateMachines", name + ".json"));
			var references = new List<RuntimeReference>();
			foreach (var asset in s_assets) references.Add(new RuntimeReference { id = asset.Key, value = asset.Value });
			return With(container, ("_references", With(new RuntimeReferenceCollection(), ("_references", references.ToArray()))));
		}

		internal static ThinkingOverlayUI ThinkingOverlayPrefab()
		{
			var root = EngineHost.MakePrefab(new GameObject("ThinkingOverlay"));
			var spinner = Child(root, "Spinner").AddComponent<Image>();
			var message = Child(root, "Message").AddComponent<TMPro.TextMeshProUGUI>();
			var progress = Child(root, "Progress").AddComponent<ProgressBar>();
			return With(root.AddComponent<ThinkingOverlayUI>(), ("_spinner", spinner.gameObject), ("_spinnerImage", spinner), ("_messageLabel", message),
				("_messageLabelBackground", Child(root, "MessageBackground")), ("_progressBar", progress));
		}

		private static RainbowOverlayUI RainbowOverlayPrefab()
		{
			var root = EngineHost.MakePrefab(new GameObject("RainbowOverlay"));
			var elements = Child(root, "3DElements");
			return With(root.AddComponent<RainbowOverlayUI>(), ("_slideRainbow", Child(elements, "Rainbow").transform),
				("_particles", Child(root, "Particles").AddComponent<ParticleSystem>()), ("_slideCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f))),
				("_camera", Child(root, "Camera")), ("_canvas", Child(root, "Canvas")), ("_3DElements", elements));
		}

		private static void BuildContent(GameConfig config)
		{
			config.CharacterMotorConfig = Asset<CharacterMotorConfig>("Motor");
			config.RunRewardConfig = With(Asset<RunRewardConfig>("RunRewardConfig"), ("_gameDataSystem", s_assets["GameData"]));
			config.EndlessMultiplierTiers = new[] { new GameConfig.EndlessMultiplierTier { Stars = 0, ScoreMultiplier = 1f } };
			foreach (var pet in config.Pets)
			{
				pet.Graphics = new CharacterGraphicsReference("characters", "CharacterGraphics");
			}
			AssetBundle.Builders["CharacterGraphics"] = CharacterGraphicsPrefab;
			AssetBundle.Builders["WorldTheme"] = () => With(Asset<WorldThemeConfig>("WorldTheme"), ("Theme", Asset<Theme>("Theme")));

			var coin = EntityType("Coin", CoinPrefab);
			var powerUp = EntityType("PowerUp", PowerUpPrefab);
			var rainbow = EntityType("Rainbow", RainbowPrefab);
			With(Get<EntityContainer>("Entities"), ("_entityTypes", new[] { coin, powerUp, rainbow }));

			var start = Chunk("Start", 20, c => Spawner<EntityLine>(c, coin, new Vector3i(0, 0, 4), ("_endCellOffset", new Vector3(0, 0, 12))));
			var obstacle = Chunk("Obstacle", 20, c =>
			{
				Block(c, new Vector3i(0, 0, 10), new Vector3i(1, 1, 1));
				Spawner<EntityLine>(c, coin, new Vector3i(-1, 0, 2), ("_endCellOffset", new Vector3(0, 0, 14)));
				Spawner<EntitySpawnerBase>(c, powerUp, new Vector3i(1, 0, 6));
			});
			var jump = Chunk("JumpPad", 30, c =>
			{
				var pad = Child(c.gameObject, "JumpPad");
				pad.transform.localPosition = WorldConstants.WorldFromCellPosition(new Vector3i(0, 0, 6));
				pad.AddComponent<CharacterTrigger>();
				pad.AddComponent<JumpPad>();
				AudioScene.AddTriggerAudio(pad, pad.GetComponent<CharacterTrigger>(), "JumpPad");
				Spawner<EntityLine>(c, coin, new Vector3i(1, 0, 4), ("_endCellOffset", new Vector3(0, 0, 16)));
			});
			var end = Chunk("End", 20, c => Spawner<EntitySpawnerBase>(c, rainbow, new Vector3i(0, 0, 10)));

			var levels = config.Maps[0].Levels;
			var endlessScheduler = Asset<EndlessScheduler>("EndlessScheduler");
			With(endlessScheduler, ("_fallbackSection", Section("Fallback", start)), ("_entries", new[]
			{
				new EndlessScheduler.SpawnEntry { Description = "Runs", Sections = new[] { Section("Run", start, obstacle) } },
				new EndlessScheduler.SpawnEntry { Description = "Jumps", Sections = new[] { Section("Jumps", jump, start) }, Priority = 1, FirstSpawn = 100, CooldownDuration = 300 },
			}));
			var finiteSection = Section("FiniteSection", start, obstacle, jump, end);
			foreach (var level in levels)
			{
				level.PrettyName = level.name;
				level.WorldTheme = new WorldThemeConfigReference("themes", "WorldTheme");
				level.AvailableColors = new[] { ColorType.Red, ColorType.Yellow, ColorType.Blue };
				(level.Star1Score, level.Star2Score, level.Star3Score) = (50, 100, 150);
				level.Section = finiteSection;
			}
			// The map's last level is its endless one.
			levels[levels.Length - 1].Section = null;
			levels[levels.Length - 1].EndlessLevelScheduler = endlessScheduler;
			config.ExtendRunConfig = Asset<ExtendRunConfig>("ExtendRunConfig");
			config.ExtendRunConfig.Levels = new[] { new ExtendRunConfig.Level { Name = "Bonus run", Rating = 1, Section = Section("Extension", obstacle, jump) } };
			config.ExtendRunConfig.Costs = new[] { 50, 100 };
		}

		private static GameObject CharacterGraphicsPrefab()
		{
			var root = EngineHost.MakePrefab(new GameObject("CharacterGraphics"));
			var animator = Child(root, "Model").AddComponent<Animator>();
			With(root.AddComponent<CharacterGraphics>(), ("_animator", animator), ("_runAnimatorController", new RuntimeAnimatorController()),
				("_menuAnimatorController", new RuntimeAnimatorController()));
			AudioScene.AddCharacterAudio(root.GetComponent<CharacterGraphics>());
			return root;
		}

		private static EntityType EntityType(string name, Func<EntityController> prefab)
		{
			var type = Asset<EntityType>(name);
			type.Prefab = prefab();
			type.PreloadAmount = 2;
			return type;
		}

		/// <summary>A prefab entity (a body on the Entity layer) with its character trigger on a child.</summary>
		private static (GameObject root, CharacterTrigger trigger) Entity(string name, Vector3? customTriggerSize = null)
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			root.layer = Layers.Entity.Value;
			var trigger = Trigger(root, "Trigger", customTriggerSize);
			root.AddComponent<SphereCollider>();
			root.AddComponent<Rigidbody>();
			root.AddComponent<EntityController>();
			return (root, trigger);
		}

		/// <summary>A character trigger of a cell, or of a custom box.</summary>
		private static CharacterTrigger Trigger(GameObject parent, string name, Vector3? customSize)
		{
			var triggerObject = Child(parent, name);
			if (customSize != null)
			{
				triggerObject.layer = Layers.CharacterTrigger.Value;
				var box = triggerObject.AddComponent<BoxCollider>();
				(box.size, box.center, box.isTrigger) = (customSize.Value, new Vector3(0, customSize.Value.y * 0.5f, 0), true);
			}
			return With(triggerObject.AddComponent<CharacterTrigger>(), ("_colliderType", customSize != null ? CharacterTrigger.ColliderType.Custom : CharacterTrigger.ColliderType.Default));
		}

		private static EntityController CoinPrefab()
		{
			var (root, trigger) = Entity("Coin");
			var model = Child(root, "Model");
			With(root.AddComponent<MagneticEntity>(), ("_magnetSystem", s_assets["MagnetSystem"]));
			root.AddComponent<ColoredEntity>();
			With(root.AddComponent<PointPickup>(), ("_characterTrigger", trigger), ("_growable", root.AddComponent<GrowableEntity>()), ("_modelRoot", model.transform),
				("_pickupScore", 10), ("_tierIncreaseCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f))));
			AudioScene.AddPickupAudio(root, trigger);
			return root.GetComponent<EntityController>();
		}

		/// <summary>The power-up: invincibility for a few seconds.</summary>
		private static EntityController PowerUpPrefab()
		{
			var (root, trigger) = Entity("PowerUp");
			var effect = EngineHost.MakePrefab(new GameObject("Invincibility"));
			var power = Asset<PowerConfig>("Invincibility");
			(power.DurationType, power.ActivationType, power.BaseDuration, power.MutexGroupName) = (Power.DurationType.ExpireAfterDuration, Power.ActivationType.Immediate, 3f, "Invincibility");
			power.EffectPrefabs = new PowerEffect[] { With(effect.AddComponent<InvincibilityPowerEffect>(), ("_mainCharacter", s_assets["MainCharacter"])) };
			With(root.AddComponent<PowerupEntity>(), ("_characterTrigger", trigger), ("_powerConfig", power));
			AudioScene.AddTriggerAudio(root, trigger, "PowerUp");
			return root.GetComponent<EntityController>();
		}

		/// <summary>The final rainbow, across the three lanes: the level succeeds through it once the first star is won.</summary>
		private static EntityController RainbowPrefab()
		{
			var (root, fail) = Entity("Rainbow", new Vector3(9f, 4f, 2f));
			var success = Trigger(root, "Success", new Vector3(9f, 4f, 2f));
			With(root.AddComponent<FinalRainbowEntity>(), ("_failTrigger", fail), ("_successTrigger", success),
				("_levelGoalCompletedVar", s_assets["Star1Completed"]), ("_reachedEndOfLevelEvent", s_assets["ReachedEndOfLevel"]));
			return root.GetComponent<EntityController>();
		}

		/// <summary>A chunk prefab: three lanes of ground of the given length in cells, and what build puts on it.</summary>
		private static Chunk Chunk(string name, int cells, Action<Transform> build)
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			Block(root.transform, new Vector3i(-1, -1, 0), new Vector3i(3, 1, cells));
			build(root.transform);
			var chunk = root.AddComponent<Chunk>();
			chunk.Info = new Chunk.ChunkInfo { ExitAnchorOffset = new Vector3i(0, 0, cells), BoundarySlots = RunScreens.BoundarySlots(cells), SpawnBoundaryAssets = false };
			With(chunk, ("_chunkBlockRenderer", root.GetComponent<ChunkBlockRenderer>()));
			root.AddComponent<VenusChunk>();
			return chunk;
		}

		private static void Block(Transform chunk, Vector3i cell, Vector3i size)
		{
			var block = Child(chunk.gameObject, "Block");
			block.transform.localPosition = WorldConstants.WorldFromCellPosition(cell);
			With(block.AddComponent<Block>(), ("_size", size), ("_config", Asset<BlockConfig>("BlockConfig")));
		}

		private static void Spawner<T>(Transform chunk, EntityType type, Vector3i cell, params (string, object)[] fields) where T : EntitySpawnerBase
		{
			var spawner = Child(chunk.gameObject, type.name + "Spawner");
			spawner.transform.localPosition = WorldConstants.WorldFromCellPosition(cell);
			With(spawner.AddComponent<T>(), fields);
			With(spawner.GetComponent<T>(), ("_entityType", type));
		}

		private static Section Section(string name, params Chunk[] chunks)
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			return With(root.AddComponent<SectionSequential>(), ("_chunks", chunks));
		}

		/// <summary>The scene's objects: device rating, camera, character, the GameController, the offers' handlers.</summary>
		private static void BuildSceneObjects()
		{
			// The project's layer collision matrix: the character's triggers touch only the character.
			foreach (var layer in new[] { Layers.CharacterTrigger, Layers.Environment, Layers.EnvironmentTrigger, Layers.Entity, Layers.EntityTrigger, Layers.Default })
			{
				Physics.IgnoreLayerCollision(Layers.CharacterTrigger.Value, layer.Value);
			}

			var ratingObject = Inactive("DeviceRatingSystem");
			var quality = DeviceQualityScene.Fill(Asset<DeviceQualityConfig>("DeviceQuality"));
			With(ratingObject.AddComponent<DeviceRatingSystem>(), ("_config", quality), ("_infoManager", Child(ratingObject, "DeviceInfo").AddComponent<VenusDeviceInfoManager>()));
			ratingObject.SetActive(true);

			var characterObject = Inactive("Character");
			characterObject.layer = Layers.Character.Value;
			var motor = characterObject.AddComponent<CharacterMotor>();
			characterObject.AddComponent<Rigidbody>();
			foreach (var state in new[] { typeof(RunningState), typeof(JumpingState), typeof(DeterministicJumpingState), typeof(FallingState),
				typeof(DivingState), typeof(RollingState), typeof(TeleportingState), typeof(TreadmillingState), typeof(WallClimpingState) })
			{
				characterObject.AddComponent(state);
			}
			var events = characterObject.GetComponent<CharacterMotorEvents>();
			With(characterObject.GetComponent<RollingState>(), ("_events", events));
			With(characterObject.GetComponent<TeleportingState>(), ("_events", events));
			motor.Config = Get<GameDataSystem>("GameData").Config.CharacterMotorConfig;
			With(characterObject.AddComponent<CharacterInputController>(), ("_motor", motor), ("_moveCounter", new IntReference { Variable = Get<IntVariable>("MoveCounter") }));
			var stumble = With(characterObject.AddComponent<CharacterStumble>(), ("IsAlive", BoolRef("CharacterIsAlive")),
				("_playerReviveEvent", s_assets["PlayerRevive"]));
			stumble.OnKilled.AddListener(cause => motor.StopMotor()); // the prefab's listener: a killed character stops where it died
			var graphics = With(characterObject.AddComponent<CharacterGraphicsController>(), ("_characterGraphicsRoot", Child(characterObject, "GraphicsRoot").transform),
				("_events", events), ("_motor", motor), ("_stumble", stumble));
			var power = With(characterObject.AddComponent<CharacterPower>(), ("_petEffectSourceTransform", characterObject.transform), ("_powerSystem", s_assets["PowerSystem"]),
				("_graphicsController", graphics), ("_characterInventorySystem", s_assets["Characters"]), ("_characterIsAlive", s_assets["CharacterIsAlive"]));
			var score = With(new ScoreManager(), ("_currentScore", new IntReference { Variable = Get<IntVariable>("Score") }));
			Character = With(characterObject.AddComponent<NORLAFEN.Venus.CharacterInfo>(), ("_characterPower", power), ("_characterStumble", stumble),
				("_reviveCounter", s_assets["ReviveCounter"]), ("_graphicsController", graphics), ("_entityPickedUpEvent", s_assets["EntityPickedUp"]),
				("_motorEvents", events), ("Motor", motor), ("Score", score), ("PowerSystem", s_assets["PowerSystem"]), ("PowerupEffectRoot", characterObject.transform));
			characterObject.SetActive(true);

			var cameraObject = Inactive("MainCamera");
			cameraObject.tag = "MainCamera";
			cameraObject.AddComponent<Camera>();
			With(cameraObject.AddComponent<RunnerCameraController>(), ("_characterMotion", motor), ("_config", Asset<RunnerCameraConfig>("Camera")),
				("_detector", characterObject.AddComponent<CameraZoneDetector>()));
			cameraObject.SetActive(true);

			// The run's offers (revive, extend run): their views come up when the run raises the channel.
			On("ReviveOffered", Get<ViewConfig>("ReviveView").NavigateToHere);
			On("ExtendRunOffered", Get<ViewConfig>("ExtendRunView").NavigateToHere);
			Get<EventChannelRunRewardsReceived>("RunRewardsReceived").OnTriggered += args => Debug.Log(RewardsLine(args.Rewards));

			var controllerObject = Inactive("GameController");
			GameController = With(controllerObject.AddComponent<GameController>(), ("_playerStartedSelectedLevelEvent", s_assets["PlayerStartedSelectedLevel"]),
				("_runFinishedEvent", s_assets["RunFinished"]), ("_introCompletedEvent", s_assets["IntroCompleted"]), ("_playerPausedRunEvent", s_assets["PlayerPausedRun"]),
				("_isInPlaystate", s_assets["IsInPlaystate"]), ("_bendShaderSystem", s_assets["BendShader"]), ("_gameDataSystem", s_assets["GameData"]),
				("_energySystem", s_assets["Energy"]), ("_audioSystem", s_assets["Audio"]), ("_accountSystem", s_assets["Account"]), ("_runController", s_assets["RunStateMachine"]));
			controllerObject.SetActive(true);
		}

		/// <summary>A handler of the scene (under the parent, if one is given): when the channel is raised, the action runs.</summary>
		public static void On(string channel, UnityAction action, GameObject parent = null)
		{
			var handlerObject = Inactive(channel + "Handler");
			if (parent != null)
			{
				handlerObject.transform.SetParent(parent.transform, false);
			}
			var handler = handlerObject.AddComponent<EventChannelHandler>();
			handler.Channel = Get<EventChannel>(channel);
			handler.OnEventFired.AddListener(action);
			handlerObject.SetActive(true);
		}

		private static string RewardsLine(RunContextSystem.RewardsCollection rewards)
		{
			var items = new List<string>();
			foreach (var item in rewards.RunRewards.Items) items.Add("+" + item.Amount + " " + Name(item.Item));
			foreach (var item in rewards.PlayerRewards.Items) items.Add("+" + item.Amount + " " + Name(item.Item) + " (level up)");
			return $"Rewards: {string.Join(", ", items)}; character +{rewards.RunRewards.TotalExperienceGained} XP, player +{rewards.PlayerRewards.TotalExperienceGained} XP";
		}

		private static string Name(CatalogItem item) => item is CatalogItemCurrency currency ? currency.Config.PrettyName : ((CatalogItemCharacter)item).ID;

		private static GameObject Inactive(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		private static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		private static T Asset<T>(string name) where T : ScriptableObject
		{
			if (s_assets.TryGetValue(name, out var existing))
			{
				return (T)existing;
			}
			var asset = ScriptableObject.CreateInstance<T>();
			asset.name = name;
			s_assets[name] = asset;
			return asset;
		}

		/// <summary>Sets an asset's fields to the named assets.</summary>
		private static void Refs<T>(string asset, params (string field, string name)[] fields) where T : ScriptableObject
		{
			foreach (var (field, name) in fields) MainScene.Set(Asset<T>(asset), field, s_assets[name]);
		}

		/// <summary>Sets the target's fields by name, as the scene file does.</summary>
		public static T With<T>(T target, params (string field, object value)[] fields)
		{
			foreach (var (field, value) in fields) MainScene.Set(target, field, value);
			return target;
		}
	}
}
