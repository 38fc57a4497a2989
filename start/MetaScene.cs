using System;
using System.Collections.Generic;
using System.IO;
using GameSparks.Cloud;
using NORLAFEN.Common;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Achievements;
using NORLAFEN.Venus.Analytics;
using NORLAFEN.Venus.Backend;
using NORLAFEN.Venus.EventsTrackerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Venus.Start
{
	/// <summary>
	/// The meta game of the scene: the bootstrap chain, the game data and the meta systems. The MetaSystem and the
	/// confirmation popup system are assets of the "meta" bundle (start/AssetBundles), made by the builders registered here.
	/// </summary>
	public static class MetaScene
	{
		public const string GameSparksEndpoint = "venus.gamesparks.local", GameSparksKey = "venus-key", GameSparksSecret = "venus-secret";

		public const string RetiredBuildScene = "RetiredBuild";

		public static GameDataSystem GameData { get; private set; }
		public static MetaSystem MetaSystem { get; private set; }
		public static ConfirmationPopupSystem ConfirmationPopupSystem { get; private set; }
		public static ViewConfig MainView { get; private set; }
		/// <summary>The account and settings views (start/AccountScene.cs): the main menu's buttons and the sign-in go to them.</summary>
		public static ViewConfig AccountView { get; private set; }
		public static ViewConfig SettingsView { get; private set; }

		/// <summary>The manifest server the start reads: stubs/ManifestServer, copied beside the start.</summary>
		public static string ManifestServerUrl => new Uri(Path.Combine(AppContext.BaseDirectory, "ManifestServer")).AbsoluteUri;

		/// <summary>The items of the Bootstrap, in their order, and the assets they and the bundles refer to.</summary>
		public static List<BootstrapItem> BootstrapItems(string manifestServerUrl)
		{
			GameServer.Host(GameSparksKey, GameSparksSecret);
			Resources.Registry["BuildConfiguration"] = Asset<BuildConfiguration>("BuildConfiguration");
			if (!SceneManager.Scenes.Exists(scene => scene.name == RetiredBuildScene))
			{
				SceneManager.Scenes.Add((RetiredBuildScene, BuildRetiredBuildScene));
			}
			GameData = Asset<GameDataSystem>("GameData");
			GameData.Config = GameConfig();
			ConfirmationPopupSystem = Asset<ConfirmationPopupSystem>("ConfirmationPopupSystem");
			MainScene.Set(ConfirmationPopupSystem, "_popupView", ScreensScene.ConfirmationPopupView());
			MetaSystem = BuildMetaSystem(GameData);
			MainView = Asset<ViewConfig>("MainView");
			AssetBundle.Builders["MetaSystem"] = () => MetaSystem;
			AssetBundle.Builders["ConfirmationPopupSystem"] = () => ConfirmationPopupSystem;
			AssetBundle.Builders["MainView"] = () => MainView;
			AccountView = Asset<ViewConfig>("AccountView");
			AccountScene.BuildAccountView(AccountView, MainScene.Get<AccountSystem>(MetaSystem, "_accountSystem"), ConfirmationPopupSystem);
			SettingsView = Asset<ViewConfig>("SettingsView");
			AssetBundle.Builders["AccountView"] = () => AccountView;
			AssetBundle.Builders["SettingsView"] = () => SettingsView;

			var splashScreen = Asset<SplashScreenSystem>("SplashScreen");
			MainScene.Set(splashScreen, "_splashScreen", Asset<ViewConfig>("SplashView"));
			MainScene.Set(splashScreen, "_mainScreen", MainView);
			var endpoint = Asset<GamesparkEndpointConfig>(GameSparksEndpoint);
			MainScene.Set(endpoint, "_name", GameSparksEndpoint);
			MainScene.Set(endpoint, "_apiKey", GameSparksKey);
			MainScene.Set(endpoint, "_apiSecret", GameSparksSecret);

			var initGlobalSystems = Asset<InitGlobalSystemsBootstrapItem>("InitGlobalSystems");
			MainScene.Set(initGlobalSystems, "_splashScreen", splashScreen);
			var manifest = Asset<ManifestBootstrapItem>("Manifest");
			MainScene.Set(manifest, "_towerManifestBaseURL", manifestServerUrl);
			var gamespark = Asset<GamesparkBootstrapItem>("Gamespark");
			MainScene.Set(gamespark, "_endpointConfigs", new[] { endpoint });
			var authenticate = Asset<BackendAuthenticateBootstrapItem>("BackendAuthenticate");
			MainScene.Set(authenticate, "_authScreenReference", new ViewConfigReference("meta", "AccountView"));
			var ensureInScene = Asset<EnsureInSceneBootstrapItem>("EnsureInScene");
			MainScene.Set(ensureInScene, "_sceneBundleName", "scenes");
			MainScene.Set(ensureInScene, "_sceneName", "Main");
			MainScene.Set(ensureInScene, "_ignoredScenes", new[] { "Main" });
			MainScene.Set(ensureInScene, "_splashScreenSystem", splashScreen);
			var meta = Asset<MetaBootstrapItem>("Meta");
			MainScene.Set(meta, "_metaSystemReference", new MetaSystemReference("meta", "MetaSystem"));
			MainScene.Set(meta, "_confirmationPopupSystemReference", new ConfirmationPopupSystemReference("meta", "ConfirmationPopupSystem"));
			var prepareMain = Asset<PrepareMainBoostrapItem>("PrepareMain");
			MainScene.Set(prepareMain, "_mainScreenReference", new ViewConfigReference("meta", "MainView"));
			MainScene.Set(prepareMain, "_splashScreenSystem", splashScreen);

			return new List<BootstrapItem>
			{
				initGlobalSystems, manifest, Asset<RetiredBuildBootstrapItem>("RetiredBuild"), Asset<AnalyticsBootstrapItem>("Analytics"),
				gamespark, Asset<AssetBundleSystemBootstrapItem>("AssetBundleSystem"), authenticate, ensureInScene, meta, prepareMain,
			};
		}

		/// <summary>The scene a retired build shows: its message.</summary>
		private static void BuildRetiredBuildScene()
		{
			var screen = new GameObject("RetiredBuild");
			screen.SetActive(false);
			MainScene.Set(screen.AddComponent<BackendRetiredBuildController>(), "_messageText", screen.AddComponent<Text>());
			screen.SetActive(true);
		}

		/// <summary>The MetaSystem with its nine systems, as its asset holds them.</summary>
		public static MetaSystem BuildMetaSystem(GameDataSystem gameData)
		{
			var metaSystem = Asset<MetaSystem>("MetaSystem");
			var account = System<AccountSystem>(metaSystem, "_accountSystem", gameData);
			var characters = System<CharacterInventorySystem>(metaSystem, "_characterInventorySystem", gameData);
			MainScene.Set(characters, "_charactersListUpdated", Asset<EventChannelCharactersListUpdated>("CharactersListUpdated"));
			System<CurrencySystem>(metaSystem, "_currencySystem", gameData);
			System<ConfigSystem>(metaSystem, "_configSystem", null);
			System<ProgressionSystem>(metaSystem, "_progressionSystem", null);
			System<SocialSystem>(metaSystem, "_socialSystem", null);
			var store = System<StoreSystem>(metaSystem, "_storeSystem", null);
			MainScene.Set(store, "_metaSystem", metaSystem);
			var icons = Asset<StoreGoodIconsConfig>("StoreGoodIcons");
			MainScene.Set(icons, "StoreGoodIcons", Array.ConvertAll(new[] { "Character_Dog", "Character_BigBoy", "FluffyPack", "RigidPack", "OfferPack" }, Icon));
			MainScene.Set(store, "_storeGoodIconsConfig", icons);
			MainScene.Set(System<AchievementsSystem>(metaSystem, "_achievementsSystem", null), "_accountSystem", account);
			var energy = System<EnergySystem>(metaSystem, "_energySystem", gameData);
			MainScene.Set(energy, "_accountSystem", account);
			MainScene.Set(energy, "_clockSystem", Asset<ClockSystem>("Clock"));
			MainScene.Set(energy, "_energyVariable", Asset<IntVariable>("Energy"));
			MainScene.Set(energy, "_energyConsumed", Asset<EventChannelEnergyConsumed>("EnergyConsumed"));
			return metaSystem;
		}

		/// <summary>The game's data as far as the meta game reads it: the characters and currencies the game server knows, one map.</summary>
		public static GameConfig GameConfig()
		{
			var config = Asset<GameConfig>("GameConfig");
			config.Pets = Array.ConvertAll(new[] { "Character_UfoCat", "Character_Dog", "Character_Pizza_01", "Character_BigBoy", "Character_Cactus_01", "Character_FireGuy_01" },
				id => Asset<CharacterConfig>(id));
			config.CurrencyConfigs = new[] { Currency(CurrencyType.FluffyCash, "Fluffy coin"), Currency(CurrencyType.RigidCash, "Rigid gem") };
			var map = Asset<MapConfig>("Map1");
			map.Levels = new[] { Asset<LevelConfig>("Level1"), Asset<LevelConfig>("Level2"), Asset<LevelConfig>("Level3") };
			map.BonusLevels = new LevelConfig[0];
			config.Maps = new[] { map };
			return config;
		}

		private static Sprite Icon(string name)
		{
			var icon = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), Vector2.zero);
			icon.name = name;
			return icon;
		}

		private static CurrencyConfig Currency(CurrencyType type, string prettyName)
		{
			var currency = Asset<CurrencyConfig>(type.ToString());
			currency.Type = type;
			currency.PrettyName = prettyName;
			currency.CurrencyVariable = Asset<IntVariable>(type + "Balance");
			return currency;
		}

		private static T System<T>(MetaSystem metaSystem, string field, GameDataSystem gameData) where T : ScriptableObject
		{
			var system = Asset<T>(typeof(T).Name);
			if (gameData != null)
			{
				MainScene.Set(system, "_gameDataSystem", gameData);
			}
			MainScene.Set(metaSystem, field, system);
			return system;
		}

		private static T Asset<T>(string name) where T : ScriptableObject
		{
			var asset = ScriptableObject.CreateInstance<T>();
			asset.name = name;
			return asset;
		}
	}
}
