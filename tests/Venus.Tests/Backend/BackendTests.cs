using System;
using System.IO;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Venus.Backend;
using UnityEngine;
using Xunit;

namespace Venus.Tests.Backend
{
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
