using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Cloud;
using GameSparks.Core;
using NORLAFEN.Common;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using UnityEngine.Purchasing;
using Venus.Start;
using Xunit;

namespace Venus.Tests.Backend
{
	/// <summary>The backend as the game starts it: the manifest of stubs/ManifestServer, then GameSparks on the stand-in server.</summary>
	public class GamesparkBackendTests : EngineTest
	{
		private const string Key = "venus-key";
		private readonly GamesparkBackendAPI _api;

		public GamesparkBackendTests()
		{
			GameServer.Host(Key, "venus-secret");
			var endpoint = ScriptableObject.CreateInstance<GamesparkEndpointConfig>();
			MainScene.Set(endpoint, "_name", "venus.gamesparks.local");
			MainScene.Set(endpoint, "_apiKey", Key);
			MainScene.Set(endpoint, "_apiSecret", "venus-secret");
			var manifest = ScriptableObject.CreateInstance<ManifestBootstrapItem>();
			MainScene.Set(manifest, "_towerManifestBaseURL", new Uri(Path.Combine(RepositoryRoot, "stubs", "ManifestServer")).AbsoluteUri);
			var gamespark = ScriptableObject.CreateInstance<GamesparkBootstrapItem>();
			MainScene.Set(gamespark, "_endpointConfigs", new[] { endpoint });
			var bootstrapObject = new GameObject("Bootstrap");
			bootstrapObject.SetActive(false);
			MainScene.Set(bootstrapObject.AddComponent<Bootstrap>(), "_items", new List<BootstrapItem> { manifest, gamespark });
			bootstrapObject.SetActive(true);
			EngineHost.RunUntil(() => BackendSystem.API is GamesparkBackendAPI);
			_api = (GamesparkBackendAPI)BackendSystem.API;
		}

		public override void Dispose()
		{
			_api.UnregisterListeners();
			BackendSystem.API = null;
			base.Dispose();
		}

		internal static string RepositoryRoot
		{
			get
			{
				var folder = AppContext.BaseDirectory;
				while (!File.Exists(Path.Combine(folder, "Venus.sln"))) folder = Path.GetDirectoryName(folder);
				return folder;
			}
		}

		internal static T Ok<T>(Promise<T, Error> promise)
		{
			EngineHost.RunUntil(() => !promise.Pending);
			Assert.True(promise.Resolved, "rejected: " + promise.Error);
			return promise.Value;
		}

		internal static Error Refused<T>(Promise<T, Error> promise)
		{
			EngineHost.RunUntil(() => !promise.Pending);
			Assert.True(promise.Rejected);
			return promise.Error;
		}

		[Fact]
		public void DeviceSignInCreatesThePlayerOnceAndSignsItIn()
		{
			Assert.False(_api.HasUser);
			var uid = Ok(_api.AuthenticateWithDevice()).UID;
			Assert.Equal(uid, _api.UserID);
			Assert.Equal(uid, Ok(_api.FetchAccountDetails()).UID);
			Ok(_api.Logout());
			Assert.False(_api.HasUser);
			Assert.Equal(uid, Ok(_api.AuthenticateWithDevice()).UID);
		}

		[Fact]
		public void CredentialsRegisterAndSignInAndATakenNameIsRefused()
		{
			var uid = Ok(_api.RegisterWithCrendentials("ada", "secret", "Ada")).UID;
			Assert.Equal(Error.CredentialsUsernameTaken, Refused(_api.RegisterWithCrendentials("ada", "other", "Eve")));
			Assert.Equal(Error.CredentialsInvalid, Refused(_api.AuthenticateWithCredentials("ada", "wrong")));
			Assert.Equal(uid, Ok(_api.AuthenticateWithCredentials("ada", "secret")).UID);
		}

		[Fact]
		public void FacebookSignInAndConnectAreRefusedWithTheGamesError()
		{
			Assert.Equal(Error.FacebookAccessTokenInvalid, Refused(_api.AuthenticateWithFacebook("token")));
			Assert.False(_api.HasUser);
			Ok(_api.AuthenticateWithDevice());
			Assert.Equal(Error.FacebookAccessTokenInvalid, Refused(_api.ConnectToFacebook("token")));
			Assert.False(Ok(_api.FetchAccountDetails()).FacebookIsConnected);
		}

		[Fact]
		public void WalletIsCreditedAndDebitedButNotBelowZero()
		{
			Ok(_api.AuthenticateWithDevice());
			Assert.Equal(600, Ok(_api.CreditCurrencyToWallet("CurrencySoft", 100)).Currencies["CurrencySoft"]);
			Assert.Equal(Error.WalletInsufficientFunds, Refused(_api.DebitCurrencyFromWallet("CurrencyHard", 11)));
			Assert.Equal(Error.WalletInvalidCurrency, Refused(_api.DebitCurrencyFromWallet("Gold", 1)));
			Assert.Equal(4, Ok(_api.DebitCurrencyFromWallet("CurrencyHard", 6)).Currencies["CurrencyHard"]);
			Assert.Equal(4, Ok(_api.FetchWallet()).Currencies["CurrencyHard"]);
		}

		[Fact]
		public void AStoreGoodIsBoughtWithSoftCurrency()
		{
			Ok(_api.AuthenticateWithDevice());
			var dog = Ok(_api.FetchStore()).Where(g => g.ID == "Character_Dog").ToArray();
			Assert.Equal(new[] { "CurrencySoft", "CurrencyHard" }, dog.Select(g => g.CurrencyID));
			Assert.Equal(Error.StoreInsufficientFunds, Refused(_api.PurchaseFromStore("Character_Dog", "CurrencySoft")));
			Ok(_api.CreditCurrencyToWallet("CurrencySoft", 600));
			var items = Ok(_api.PurchaseFromStore("Character_Dog", "CurrencySoft"));
			Assert.Equal(CatalogItemKind.Character, Assert.Single(items).Kind);
			Assert.Equal(100, Ok(_api.FetchWallet()).Currencies["CurrencySoft"]);
			Assert.Contains(Ok(_api.FetchCharacters()), c => c.ID == "Character_Dog");
		}

		[Fact]
		public void AnIapPurchaseIsRefusedAsUnverified()
		{
			Ok(_api.AuthenticateWithDevice());
			var payload = "{\"json\":\"{\\\"productId\\\":\\\"com.norlafen.venus.rigidpack\\\"}\",\"signature\":\"c2ln\"}";
			var product = new Product
			{
				receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":" + System.Text.Json.JsonSerializer.Serialize(payload) + "}",
				metadata = new ProductMetadata { isoCurrencyCode = "EUR", localizedPrice = 1.99m },
			};
			Assert.Equal(Error.StoreIapReceiptValidationFailed, Refused(_api.PurchaseIAP(product)));
			Assert.Equal(10, Ok(_api.FetchWallet()).Currencies["CurrencyHard"]);
		}

		[Fact]
		public void CharactersAreFetchedUnlockedAndLocked()
		{
			Ok(_api.AuthenticateWithDevice());
			Ok(_api.UnlockCharacter("Character_Pizza_01"));
			Assert.Equal(Error.CharacterAlreadyUnlocked, Refused(_api.UnlockCharacter("Character_Pizza_01")));
			Assert.Equal(Error.CharacterInvalid, Refused(_api.UnlockCharacter("Character_Nobody")));
			Ok(_api.LockCharacter("Character_UfoCat"));
			Assert.Equal(new[] { "Character_Pizza_01" }, Ok(_api.FetchCharacters()).Select(c => c.ID));
		}

		[Fact]
		public void MapProgressionIsUnlockedThenARunAddsItsRewardsAndExperience()
		{
			Ok(_api.AuthenticateWithDevice());
			var map = Assert.Single(Ok(_api.UnlockLevelsInMapProgression("Map1", "normal", 2, 1)).Maps);
			Assert.Equal(2, map.Normal.Levels.Length);
			var rewards = new ClientEndRunRewards { SoftCurrency = 50, PlayerXP = 1500, CharacterXP = 100 };
			var run = Ok(_api.EndRun("Map1", "Level3", "normal", 2, "Character_UfoCat", true, 1234, 3, rewards));
			Assert.Equal(50, Assert.Single(run.RunRewardItems).Amount);
			Assert.Equal(new[] { true, false }, run.PlayerExperience.Steps.Select(s => s.Leveled));
			Assert.Equal(500, run.PlayerExperience.Steps[1].ExperienceAfter);
			Assert.Equal("CurrencyHard", Assert.Single(run.PlayerExperienceRewardItems).ID);
			Assert.Equal(2, Ok(_api.FetchPlayer()).Level);
			map = Ok(_api.FetchMapProgression()).Maps[0];
			Assert.Equal((1234, 3, 1), (map.Normal.Levels[2].Score, map.Normal.Levels[2].Stars, map.Normal.Levels[2].Runs));
			Assert.Equal(5, map.Stars);
			Assert.Empty(Ok(_api.ResetMapProgression("Map1")).Maps);
			Assert.Equal(Error.RunCharacterNotOwned, Refused(_api.EndRun("Map1", "Level1", "normal", 0, "Character_Dog", true, 1, 1)));
		}

		[Fact]
		public void AnAchievementIsClaimedOnceAndUnclaimed()
		{
			Ok(_api.AuthenticateWithDevice());
			Assert.Equal(100, Assert.Single(Ok(_api.ClaimAchievement("FirstRun"))).Amount);
			Assert.Equal(Error.AchievementAlreadyClaimed, Refused(_api.ClaimAchievement("FirstRun")));
			Assert.True(Ok(_api.FetchAchievements()).Single(a => a.ID == "FirstRun").Claimed);
			Ok(_api.UnclaimAchievement("FirstRun"));
			Assert.Equal(Error.AchievementNotClaimed, Refused(_api.UnclaimAchievement("FirstRun")));
		}

		[Fact]
		public void ABlobIsStoredAndFetched()
		{
			Ok(_api.AuthenticateWithDevice());
			Assert.Equal(Error.BlobNotFound, Refused(_api.FetchBlob("account")));
			Ok(_api.StoreBlob("account", "{\"Tutorial\":3}"));
			Assert.Equal("{\"Tutorial\":3}", Ok(_api.FetchBlob("account")));
		}

		[Fact]
		public void TheLevelLeaderboardRanksThePlayersByBestScore()
		{
			Ok(_api.AuthenticateWithDevice());
			Ok(_api.EndRun("Map1", "Level1", "normal", 0, "Character_UfoCat", true, 100, 1));
			Assert.Contains(Logged, line => line.Contains("NewHighScoreMessage"));
			Ok(_api.Logout());
			_api.WipeCurrentDeviceId();
			var second = Ok(_api.AuthenticateWithDevice()).UID;
			Ok(_api.EndRun("Map1", "Level1", "normal", 0, "Character_UfoCat", false, 300, 0));
			var board = Ok(_api.FetchLevelLeaderboard("Map1", "Level1"));
			Assert.Equal(new[] { (1, 300, second), (2, 100, board.Entries[1].PlayerID) }, board.Entries.Select(e => (e.Rank, e.Score, e.PlayerID)));
			Assert.NotEqual(second, board.Entries[1].PlayerID);
		}

		[Fact]
		public void ARequestTheServerNeverAnswersTimesOut()
		{
			Ok(_api.AuthenticateWithDevice());
			GameServer.Stop(Key);
			GS.Reconnect();
			Assert.Equal(Error.Timeout, Refused(_api.FetchWallet()));
		}
	}

	public class ManifestTests : EngineTest
	{
		[Theory]
		[InlineData("production", ManifestState.Live, TowerManifestDownloadError.None)]
		[InlineData("retired", ManifestState.Retired, TowerManifestDownloadError.None)]
		[InlineData("shelved", ManifestState.Unknown, TowerManifestDownloadError.InvalidLifeCycle)]
		public void TheManifestLifeCycleGivesTheBuildState(string lifeCycle, ManifestState state, TowerManifestDownloadError error)
		{
			var text = File.ReadAllText(Path.Combine(GamesparkBackendTests.RepositoryRoot, "stubs/ManifestServer/v1.0/venus/0.0.0/ios/undefined/manifest.json"));
			var file = Path.Combine(EngineHost.DataFolder, "manifest.json");
			File.WriteAllText(file, text.Replace("development", lifeCycle));
			var handler = new GameObject("Bootstrap").AddComponent<Bootstrap>();
			var promise = new TowerManifestDownloader(new Uri(file).AbsoluteUri).HandleAndReturn(handler);
			EngineHost.RunUntil(() => !promise.Pending);
			Assert.Equal((state, error), (promise.Value.State, promise.Error));
			Assert.Equal(promise.Resolved ? "venus.gamesparks.local" : null, promise.Value.Endpoint);
		}
	}

	public class LocalBackendTests
	{
		[Fact]
		public void TheLocalBackendKeepsAWalletAndSixCharacters()
		{
			var api = new LocalBackendAPI();
			Assert.Equal(Error.WalletInsufficientFunds, api.DebitCurrencyFromWallet("CurrencySoft", 10000).Error);
			Assert.Equal(9000, api.DebitCurrencyFromWallet("CurrencySoft", 999).Value.Currencies["CurrencySoft"]);
			Assert.Equal(6, api.FetchCharacters().Value.Length);
			Assert.Equal(Error.NotImplemented, api.AuthenticateWithDevice().Error);
		}
	}
}
