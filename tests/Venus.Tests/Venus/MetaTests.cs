using System;
using System.IO;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using Venus.Start;
using Xunit;

namespace Venus.Tests.Meta
{
	/// <summary>The meta game as the start brings it up: its bootstrap chain against the stand-in game server.</summary>
	public abstract class MetaTest : EngineTest
	{
		protected bool Bootstrapped;
		protected string BootstrapError;

		protected void Start(string manifestServerUrl = null)
		{
			Build(manifestServerUrl);
			EngineHost.RunUntil(() => Bootstrapped || BootstrapError != null);
		}

		/// <summary>The start's scene built, its chain not yet run.</summary>
		protected void Build(string manifestServerUrl = null)
		{
			(Bootstrapped, BootstrapError) = (false, null);
			MainScene.Build(manifestServerUrl);
			MainScene.Bootstrap.GetBootstrapItem<PrepareMainBoostrapItem>().OnSuccess.AddListener(_ => Bootstrapped = true);
			MainScene.Bootstrap.OnError.AddListener(message => BootstrapError = message);
		}

		/// <summary>The game's process ends; the next Start is a second start on the same data folder.</summary>
		protected static void End()
		{
			(BackendSystem.API as GamesparkBackendAPI)?.UnregisterListeners();
			BackendSystem.API = null;
			NewScene();
		}

		/// <summary>The player quits and starts again on the same data folder.</summary>
		protected void Restart()
		{
			Dispose();
			Start();
		}

		public override void Dispose()
		{
			End();
			base.Dispose();
		}

		/// <summary>Types lines into the start, as the device does; what the start answers.</summary>
		protected static string Type(params string[] lines)
		{
			var output = new StringWriter();
			foreach (string line in lines) Commands.Execute(line, output);
			return output.ToString();
		}

		/// <summary>What the `screen` line writes: the current view and what its slices display.</summary>
		protected static string Screen() => Type("screen");

		protected static NavigationManager Navigation => UIManager.Instance.NavigationManager;

		/// <summary>The current view's name.</summary>
		protected static string View => Navigation.CurrentView.name;

		/// <summary>Whether the view of that name is the current one, its navigation ended.</summary>
		protected static bool Showing(string view) => View == view && Navigation.IsReadyForNavigation;

		/// <summary>Whether something `click` can tap of that name is shown.</summary>
		protected static bool Shown(string name) => MenuScene.Find(name) != null;

		/// <summary>Clicks X once it is shown and the navigation ready, then waits for the navigation it starts to end.</summary>
		protected static void Click(string name)
		{
			Assert.True(EngineHost.RunUntil(() => Shown(name) && Navigation.IsReadyForNavigation, 3000), name);
			Type("click " + name);
			EngineHost.Run(2);
			Assert.True(EngineHost.RunUntil(() => Navigation.IsReadyForNavigation, 120));
		}

		/// <summary>The start's manifest, of that life cycle, on a manifest server in that folder.</summary>
		protected static void WriteManifest(string server, string lifeCycle)
		{
			var manifest = Path.Combine(server, "v1.0/venus/0.0.0/ios/undefined/manifest.json");
			Directory.CreateDirectory(Path.GetDirectoryName(manifest));
			File.WriteAllText(manifest, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ManifestServer/v1.0/venus/0.0.0/ios/undefined/manifest.json")).Replace("development", lifeCycle));
		}

		protected static T System<T>(string field) where T : class =>
			MainScene.Get<T>(MetaScene.MetaSystem, field);

		protected static T Done<T>(T promise) where T : IPromise
		{
			EngineHost.RunUntil(() => !promise.Pending);
			return promise;
		}

		/// <summary>As a player who has seen the in-run tutorials: their popups no longer stop the run.</summary>
		protected void SkipRunTutorials()
		{
			foreach (var step in new[] { TutorialStep.FirstPickups, TutorialStep.ExplainCharacterPowers, TutorialStep.FirstEndOfLevel })
			{
				Account.CompleteTutorialStep(step);
			}
		}

		protected AccountSystem Account => System<AccountSystem>("_accountSystem");
		protected CurrencySystem Currency => System<CurrencySystem>("_currencySystem");
		protected CharacterInventorySystem Characters => System<CharacterInventorySystem>("_characterInventorySystem");
		protected StoreSystem Store => System<StoreSystem>("_storeSystem");
	}

	public class BootstrapTests : MetaTest
	{
		[Fact]
		public void TheStartsBootstrapChainReachesItsEndAgainstTheGameServer()
		{
			UnityEngine.Analytics.Analytics.Events.Clear();
			Start();

			Assert.Null(BootstrapError);
			Assert.True(BackendSystem.API.HasUser);
			Assert.Equal(("Character_UfoCat", "Map1", 20), (Account.Get.SelectedCharacterID, Account.Get.SelectedMapID, Account.Get.Energy));
			Assert.Equal((500, 10), (Currency.GetBalance(CurrencyType.FluffyCash), Currency.GetBalance(CurrencyType.RigidCash)));
			Assert.Equal(new[] { "Character_UfoCat" }, Characters.GetOwnedCharacters().Select(c => c.ID));
			Assert.Contains(Store.GetAllGoods(), good => good.ID == "RigidPack" && good.IsIAP && good.IapOrNull != null);
			Assert.Equal(MetaScene.MainView, Navigation.CurrentView);
			Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Key == "venus.gamesparks.local_SessionStarted" && (int)e.Value["SessionNumber"] == 1);

			Bootstrapped = false;
			Type("pause");
			Type("resume");
			Assert.True(EngineHost.RunUntil(() => Bootstrapped));
		}

		[Fact]
		public void EnergySpentBeforeQuitStaysSpentAtTheNextStart()
		{
			Start();
			Type("play 1");
			int energy = Account.Get.Energy;
			Assert.True(energy < 20);

			Assert.False(Commands.Execute("quit", TextWriter.Null));
			End();
			Start();

			Assert.Equal(energy, Account.Get.Energy);
		}

		[Fact]
		public void ARetiredBuildStopsTheChainAtTheRetiredBuildItem()
		{
			var server = Path.Combine(EngineHost.DataFolder, "manifests");
			WriteManifest(server, "retired");

			Start(new Uri(server).AbsoluteUri);

			Assert.Equal("Build was retired, stopping bootstrap", BootstrapError);
			Assert.IsNotType<GamesparkBackendAPI>(BackendSystem.API);
			Assert.Contains("[RetiredBuild] This build (0.0.0) is no longer active.", Screen());
		}
	}

	public class MetaSystemTests : MetaTest
	{
		[Fact]
		public void TheMetaSystemRefreshesEachFlagAndTheFirstFailureFailsTheRefresh()
		{
			Start();
			Done(BackendSystem.API.CreditCurrencyToWallet("CurrencySoft", 100));
			Done(BackendSystem.API.UnlockCharacter("Character_Dog"));
			Done(BackendSystem.API.UnlockLevelsInMapProgression("Map1", "normal", 1, 2));

			var refresh = Done(MetaScene.MetaSystem.RefreshSystems(MetaSystem.RefreshConfig.CurrencyBalances, MetaSystem.RefreshConfig.CharacterInventory,
				MetaSystem.RefreshConfig.MapProgression));

			Assert.True(refresh.Resolved);
			Assert.Equal(600, Currency.GetBalance(CurrencyType.FluffyCash));
			Assert.Equal(2, Characters.GetOwnedCharacters().Length);
			Assert.Equal(1, System<ProgressionSystem>("_progressionSystem").MapProgression.GetProgressForMap("Map1").LevelsCompleted);

			BackendSystem.API = new LocalBackendAPI();
			var failed = Done(MetaScene.MetaSystem.RefreshSystems(MetaSystem.RefreshConfig.Config, MetaSystem.RefreshConfig.StoreGoods, MetaSystem.RefreshConfig.CurrencyBalances));
			Assert.Equal(RefreshError.Unknown, failed.Error);
		}
	}

	/// <summary>The account data's blob on the game server: what is saved over it and what is read from it.</summary>
	public class AccountDataTests : MetaTest
	{
		[Fact]
		public void OnlyAccountDataFetchedForTheSignedInPlayerIsSaved()
		{
			Start();
			System<EnergySystem>("_energySystem").ConsumeEnergy(5);
			Done(Account.SaveAccountData());
			End();

			Build();
			EngineHost.RunUntil(() => BackendSystem.API is GamesparkBackendAPI { HasUser: true });
			Type("pause");
			EngineHost.RunUntil(() => Bootstrapped);
			Assert.Equal(15, Account.Get.Energy);

			Done(BackendSystem.API.RegisterWithCrendentials("ada", "secret", "Ada"));
			Assert.Equal(Error.Invalid, Done(Account.SaveAccountData()).Error);
			Assert.Equal(Error.BlobNotFound, Done(BackendSystem.API.FetchBlob("AccountInfo")).Error);
		}

		[Fact]
		public void AnUnreadableBlobFailsTheChainWithItsError()
		{
			Start();
			Done(BackendSystem.API.StoreBlob("AccountInfo", "{\"Energy\":"));
			End();

			Start();

			Assert.Equal("Unable to refresh meta systems, error was: Unknown", BootstrapError);
			Assert.Contains(Logged, l => l.Contains("Could not deserialize AccountInfo"));
		}
	}
}
