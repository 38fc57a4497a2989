using System;
using System.IO;
using NORLAFEN.Common;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using UnityEngine.Purchasing;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Backend
{
	/// <summary>The game's GameSparks requests that no screen of the start reaches, once the start has signed the player in.</summary>
	public class GamesparkBackendTests : MetaTest
	{
		private static T Ok<T>(Promise<T, Error> promise)
		{
			Done(promise);
			Assert.True(promise.Resolved, "rejected: " + promise.Error);
			return promise.Value;
		}

		[Fact]
		public void AnIapPurchaseIsRefusedAsUnverified()
		{
			Start();
			var payload = "{\"json\":\"{\\\"productId\\\":\\\"com.norlafen.venus.rigidpack\\\"}\",\"signature\":\"c2ln\"}";
			var product = new Product
			{
				receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":" + global::System.Text.Json.JsonSerializer.Serialize(payload) + "}",
				metadata = new ProductMetadata { isoCurrencyCode = "EUR", localizedPrice = 1.99m },
			};
			Assert.Equal(Error.StoreIapReceiptValidationFailed, Done(BackendSystem.API.PurchaseIAP(product)).Error);
			Assert.Equal(10, Ok(BackendSystem.API.FetchWallet()).Currencies["CurrencyHard"]);
		}
	}

	public class ManifestTests : EngineTest
	{
		[Fact]
		public void AnUnknownLifeCycleIsRefused()
		{
			var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ManifestServer/v1.0/venus/0.0.0/ios/undefined/manifest.json"));
			var file = Path.Combine(EngineHost.DataFolder, "manifest.json");
			File.WriteAllText(file, text.Replace("development", "shelved"));
			var handler = new GameObject("Bootstrap").AddComponent<Bootstrap>();
			var promise = new TowerManifestDownloader(new Uri(file).AbsoluteUri).HandleAndReturn(handler);
			EngineHost.RunUntil(() => !promise.Pending);
			Assert.Equal((ManifestState.Unknown, TowerManifestDownloadError.InvalidLifeCycle), (promise.Value.State, promise.Error));
			Assert.Null(promise.Value.Endpoint);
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
