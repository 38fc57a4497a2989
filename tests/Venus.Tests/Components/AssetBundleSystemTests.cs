using System;
using System.IO;
using NORLAFEN.Common;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Bootstraps;
using UnityEngine;
using Venus.Start;
using Xunit;

namespace Venus.Tests.Components
{
	/// <summary>The asset-bundle system's error paths, on the start's bundles (start/AssetBundles, copied beside the tests).</summary>
	public class AssetBundleSystemTests : EngineTest
	{
		private readonly string _bundles = Path.Combine(AppContext.BaseDirectory, "AssetBundles");
		private readonly string _streamingAssetsPath = Application.streamingAssetsPath;

		public override void Dispose()
		{
			Application.streamingAssetsPath = _streamingAssetsPath;
			base.Dispose();
		}

		[Fact]
		public void InitialisingFallsBackToTheStreamingAssetsAndFailsWithoutAManifest()
		{
			Application.streamingAssetsPath = _bundles;
			var abs = MainScene.CreateAbs("file:///nowhere");
			abs.Initialize(null, false);
			Assert.True(EngineHost.RunUntil(() => abs.IsInitialized, 10));

			EngineHost.Reset();
			Application.streamingAssetsPath = "/nowhere";
			abs = MainScene.CreateAbs("file:///nowhere");
			string error = null;
			abs.OnInitializeFailed.AddListener(message => error = message);
			abs.Initialize();
			Assert.True(EngineHost.RunUntil(() => error != null, 10));
			Assert.False(abs.IsInitialized);
			Assert.Contains("There is no manifest at /nowhere/Linux/manifest.json", error);
		}

		[Fact]
		public void AnAssetItsBundleLacksIsReportedAsAnError()
		{
			var abs = MainScene.CreateAbs(new Uri(_bundles).AbsoluteUri);
			abs.Initialize(null, false);
			Assert.True(EngineHost.RunUntil(() => abs.IsInitialized, 10));

			var promise = new LoadAssetPromise<TextAsset> { Reference = new AssetBundleReference("meta", "Farewell") }
				.HandleAndReturn(new GameObject().AddComponent<Bootstrap>());
			Assert.True(EngineHost.RunUntil(() => !promise.Pending, 10));
			Assert.Equal(LoadAssetError.UnableToLoadBundle, promise.Error);
		}
	}
}
