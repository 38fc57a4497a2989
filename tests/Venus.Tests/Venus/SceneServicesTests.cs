using System.IO;
using System.Linq;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Performances;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Gameplay
{
	/// <summary>What the start's scene joins around the run: its audio, the achievements, the analytics, the device rating, the required bundles.</summary>
	public class SceneServicesTests : MetaTest
	{
		private bool Played(string clip) => Logged.Any(l => l.StartsWith("Log: AudioSource: plays " + clip));

		[Fact]
		public void TheRunPlaysItsMusicPickupsAndClicksOnTheMixerGroupsTheMutesSilence()
		{
			Start();
			SkipRunTutorials();
			Type("play 1");
			Assert.True(EngineHost.RunUntil(() => Played("Coin"), 600));
			Assert.True(Played("NormalClick (SFX)") && Played("MusicVanilla (Music)"));

			var music = Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name == "MusicVanilla");
			GameScene.Get<AudioSystem>("Audio").MusicMuted = true;
			Assert.True(AudioScene.Mixer.GetFloat("MusicVolume", out float volume));
			Assert.Equal((AudioScene.Music, -80f), (music.outputAudioMixerGroup, volume));
		}

		[Fact]
		public void TheFirstRunCompletesTheFirstRunAchievementInTheAccountDataOnTheServer()
		{
			Start();
			SkipRunTutorials();
			Type("play 1");
			EngineHost.RunUntil(() => GameScene.Character.Motor.WorldPlacerPosition.z > 50f);
			Type("swipe left");
			EngineHost.RunUntil(() => Shown("Continue"), 3000);
			Type("click Continue");

			Done(Account.RefreshAccountData());
			var progress = Account.Get.AchievementsProgress;
			Assert.Equal((1, 1), (progress["FirstRun"].Progress, progress["FirstCharacter"].Progress));
		}

		[Fact]
		public void TheRunsAnalyticsEventsAreLoggedByBothServices()
		{
			Start();
			SkipRunTutorials();
			Type("play 1");
			EngineHost.RunUntil(() => Shown("DeclineRevive"), 3000);

			foreach (string service in new[] { "Unity Analytics", "AppsFlyer" })
			{
				Assert.Contains(Logged, l => l.StartsWith($"Log: {service}: venus.gamesparks.local_RunStarted {{Run=1,"));
				Assert.Contains(Logged, l => l.StartsWith($"Log: {service}: venus.gamesparks.local_PlayerDied {{"));
			}
		}

		[Fact]
		public void TheDeviceIsRatedByTheScenesTablesFromItsHardwareOrItsModelAndGetsTheProfileOfItsRating()
		{
			(SystemInfo.deviceModel, SystemInfo.systemMemorySize, SystemInfo.processorCount) = ("Pixel 2", 2048, 4);
			(SystemInfo.graphicsDeviceName, SystemInfo.graphicsMemorySize, SystemInfo.maxTextureSize) = ("Mali-G72 MP3", 1024, 4096);
			(SystemInfo.operatingSystem, SystemInfo.graphicsShaderLevel) = ("Android OS 8.0 / API-26 (OPR1.170623.032)", 45);
			Start();

			Assert.Contains("Log: [DeviceRatingSystem] gpuQualityLevel: 50", Logged);
			Assert.Contains("Log: [DeviceRatingSystem] finalDeviceRating -> 175/4*1=43 ", Logged);
			Assert.Contains("Log: [DeviceRatingSystem] applying the Medium profile.", Logged);
			Assert.True(DeviceRatingSystem.Instance.HasFeature(Features.Particles_CharacterTrails));

			SystemInfo.deviceModel = "SM-J200F";
			Restart();
			Assert.Contains("Log: [DeviceRatingSystem] phone in the custom list: SM-J200[20]", Logged);
			Assert.Contains("Log: [DeviceRatingSystem] applying the Low profile.", Logged);
			Assert.False(DeviceRatingSystem.Instance.HasFeature(Features.Particles_CharacterTrails));
		}

		[Fact]
		public void TheBootLoadsTheBundlesTheBuildConfigRequiresAndItsRetryFailsUntilAMissingOneIsThere()
		{
			string themes = Path.Combine(global::System.AppContext.BaseDirectory, "AssetBundles", AssetBundles.AssetBundleManager.GetCurrentPlatform(), "themes");
			Directory.Move(themes, themes + ".gone");
			try
			{
				Start();
				Assert.Contains("There is no folder for bundle themes", BootstrapError);
				BootstrapError = null;
				EngineHost.Run(120);
				Type("click okButton");
				Assert.True(EngineHost.RunUntil(() => BootstrapError != null, 600));
				Assert.Contains("There is no folder for bundle themes", BootstrapError);
				Assert.False(Bootstrapped);
			}
			finally
			{
				Directory.Move(themes + ".gone", themes);
			}

			EngineHost.Run(120);
			Type("click okButton");
			Assert.True(EngineHost.RunUntil(() => Bootstrapped, 600));
			Assert.Contains("Log: [AssetBundleSystem] Loaded 5 required AssetBundle(s): meta, characters, themes, scenes, maps", Logged);
			Assert.True(new[] { "meta", "scenes", "maps", "characters", "themes" }.All(Abs.Instance.HasLoadedAssetBundle));
		}
	}
}
