using System.Collections.Generic;
using System;
using System.IO;
using System.Reflection;
using NORLAFEN.Common;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Audio;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Venus.Start
{
	/// <summary>
	/// The objects of the game's scene, as the scene file holds them: created in order, with the references the
	/// scene file would set.
	/// </summary>
	public static class MainScene
	{
		public static Bootstrap Bootstrap { get; private set; }

		/// <summary>
		/// The scenes of the build, as the player starts them: the Bootstrap scene first; its chain loads the Main scene
		/// (the game and its menu) from the "scenes" bundle once the player is signed in.
		/// </summary>
		/// <param name="manifestServerUrl">Where the manifest is read from; the start's stand-in manifest server by default.</param>
		public static void Build(string manifestServerUrl = null)
		{
			SceneManager.Scenes.RemoveAll(scene => scene.name == "Bootstrap" || scene.name == "Main");
			SceneManager.Scenes.Insert(0, ("Bootstrap", () => BuildBootstrap(manifestServerUrl)));
			SceneManager.Scenes.Insert(1, ("Main", () =>
			{
				GameScene.Build(MetaScene.GameData, MetaScene.MetaSystem, MetaScene.ConfirmationPopupSystem, MetaScene.MainView);
				MenuScene.Build();
				AccountScene.Build(MetaScene.AccountView, MetaScene.SettingsView);
				StoreScene.Build();
			}));
			SceneManager.LoadScene("Bootstrap");
		}

		/// <summary>The Bootstrap scene's objects; those the Main scene needs too are kept on load.</summary>
		private static void BuildBootstrap(string manifestServerUrl)
		{
			// The project's DOTween settings: the menus' transitions run while the run is paused (Time.timeScale 0).
			DG.Tweening.DOTween.defaultTimeScaleIndependent = true;
			UnityEngine.Object.DontDestroyOnLoad(new GameObject("AnalyticsSystem").AddComponent<AnalyticsSystem>().gameObject);
			var bootstrapObject = new GameObject("Bootstrap");
			UnityEngine.Object.DontDestroyOnLoad(bootstrapObject);
			bootstrapObject.SetActive(false);
			Bootstrap = bootstrapObject.AddComponent<Bootstrap>();
			Set(Bootstrap, "_items", MetaScene.BootstrapItems(manifestServerUrl ?? MetaScene.ManifestServerUrl));
			var errorHandler = bootstrapObject.AddComponent<BootstrapErrorHandler>();
			Set(errorHandler, "_confirmationPopupSystem", MetaScene.ConfirmationPopupSystem);
			Bootstrap.OnError.AddListener(errorHandler.OnBootstrapError);
			bootstrapObject.SetActive(true);

			UnityEngine.Object.DontDestroyOnLoad(new GameObject("WorkerQueue").AddComponent<WorkerQueue>().gameObject);
			UnityEngine.Object.DontDestroyOnLoad(BuildAudioManager().gameObject);
			CreateAbs(new Uri(Path.Combine(AppContext.BaseDirectory, "AssetBundles")).AbsoluteUri, "meta", "characters", "themes", "scenes", "maps");
		}

		/// <summary>
		/// The asset-bundle system as its prefab holds it: the build config marks the required bundles, the runtime
		/// config points at the folder of the bundles (start/AssetBundles).
		/// </summary>
		public static Abs CreateAbs(string assetBundleUrl, params string[] requiredAssetBundles)
		{
			var buildConfig = ScriptableObject.CreateInstance<AbsBuildConfig>();
			buildConfig.RebuildData(requiredAssetBundles);
			buildConfig.ToggleIsRequiredForAll();
			var absObject = new GameObject("Abs");
			absObject.SetActive(false);
			var abs = absObject.AddComponent<Abs>();
			Set(abs, "_absBuildConfig", buildConfig);
			Set(abs, "_absRuntimeConfig", AbsRuntimeConfig.CreateInstance(assetBundleUrl, PlatformToFetchBundleFrom.BuildTargetPlatform));
			absObject.SetActive(true);
			return abs;
		}

		/// <summary>The AudioManager with its AudioLibrary, whose default AudioLocationConfig gives the default AudioLocation, on the mixer's effects group.</summary>
		public static AudioManager BuildAudioManager()
		{
			var audioLibrary = ScriptableObject.CreateInstance<AudioLibrary>();
			audioLibrary.name = "AudioLibrary";
			audioLibrary.DefaultAudioLocationConfig = ScriptableObject.CreateInstance<AudioLocationConfig>();
			audioLibrary.DefaultAudioLocationConfig.name = "Default";
			audioLibrary.DefaultAudioLocationConfig.MaxConcurrentAudio = 8;
			AudioScene.BuildMixer();
			audioLibrary.DefaultAudioLocationConfig.AudioMixerGroup = AudioScene.Effects;

			var audioManagerObject = new GameObject("AudioManager");
			audioManagerObject.SetActive(false);
			var audioManager = audioManagerObject.AddComponent<AudioManager>();
			Set(audioManager, "_audioLibrary", audioLibrary);
			audioManagerObject.SetActive(true);
			return audioManager;
		}

		/// <summary>Sets a serialized field, as the scene file does.</summary>
		public static void Set(object target, string field, object value)
		{
			Field(target, field).SetValue(target, value);
		}

		/// <summary>Reads a serialized field, such as a reference the scene file set.</summary>
		public static T Get<T>(object target, string field)
		{
			return (T)Field(target, field).GetValue(target);
		}

		private static FieldInfo Field(object target, string field)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (info != null)
				{
					return info;
				}
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}
	}
}
