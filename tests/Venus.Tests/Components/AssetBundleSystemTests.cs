using System.Collections.Generic;
using System.IO;
using NORLAFEN.Common;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Bootstraps;
using UnityEngine;
using Venus.Start;
using Xunit;

namespace Venus.Tests.Components
{
	public class AssetBundleSystemTests : EngineTest
	{
		private readonly string _bundles;
		private readonly string _streamingAssetsPath = Application.streamingAssetsPath;

		// Bundles "ui" (depends on "shared") and "shared", in the folder layout the AssetBundles stand-in reads.
		public AssetBundleSystemTests()
		{
			_bundles = Path.Combine(EngineHost.DataFolder, "bundles");
			string platform = Path.Combine(_bundles, "Linux");
			Directory.CreateDirectory(Path.Combine(platform, "ui"));
			Directory.CreateDirectory(Path.Combine(platform, "shared"));
			File.WriteAllText(Path.Combine(platform, "manifest.json"), "{\"ui\": [\"shared\"], \"shared\": []}");
			File.WriteAllText(Path.Combine(platform, "ui", "Greeting.txt"), "hello");
			File.WriteAllText(Path.Combine(platform, "ui", "Button.prefab"), "TestButton");
			File.WriteAllText(Path.Combine(platform, "shared", "Colors.txt"), "red");
			AssetBundle.Builders["TestButton"] = () => EngineHost.MakePrefab(new GameObject("Button", typeof(Camera)));
		}

		public override void Dispose()
		{
			Application.streamingAssetsPath = _streamingAssetsPath;
			base.Dispose();
		}

		private Abs InitializedAbs(params string[] required)
		{
			var abs = MainScene.CreateAbs("file://" + _bundles, required);
			abs.Initialize(null, false);
			Assert.True(EngineHost.RunUntil(() => abs.IsInitialized, 10));
			return abs;
		}

		private static AbsRequest Load(AbsRequest request)
		{
			Assert.True(EngineHost.RunUntil(request.IsDone, 10));
			return request;
		}

		[Fact]
		public void BootstrapItemInitialisesFromTheFolderManifestAndPreloadsTheRequiredBundles()
		{
			MainScene.CreateAbs("file://" + _bundles, "ui");
			var bootstrapObject = new GameObject("Bootstrap");
			bootstrapObject.SetActive(false);
			var bootstrap = bootstrapObject.AddComponent<Bootstrap>();
			var item = ScriptableObject.CreateInstance<AssetBundleSystemBootstrapItem>();
			MainScene.Set(bootstrap, "_items", new List<BootstrapItem> { item });
			bootstrapObject.SetActive(true);

			EngineHost.Frame();
			Assert.True(EngineHost.RunUntil(() => !bootstrap.IsRefreshing, 10));

			Assert.True(item.HasChanged);
			Assert.Equal(new List<string> { "ui", "shared" }, Abs.Instance.GetAllAssetBundleNames());
			Assert.Equal(1, Abs.Instance.GetAssetBundleReferenceCount("ui"));
			Assert.Equal(1, Abs.Instance.GetAssetBundleReferenceCount("shared"));
			Assert.True(Abs.Instance.IsAssetBundleCached("ui"));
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
		public void AnAssetLoadsByReferenceAndByNameAndAComponentFromItsGameObject()
		{
			var abs = InitializedAbs();

			var promise = new LoadAssetPromise<TextAsset> { Reference = new AssetBundleReference("ui", "Greeting") }
				.HandleAndReturn(new GameObject().AddComponent<Bootstrap>());
			Assert.True(EngineHost.RunUntil(() => !promise.Pending, 10));
			Assert.Equal("hello", promise.Value.text);

			var byName = Load(abs.LoadAssetAsync<TextAsset>("shared", "Colors"));
			Assert.Equal("red", byName.GetAsset<TextAsset>().text);
			var instance = byName.GetBundledAssetInstance<TextAsset>();
			Assert.Equal(("shared", "Colors"), (instance.AssetBundleName, instance.AssetName));

			var camera = Load(abs.LoadAssetAsync<Camera>("ui", "Button")).GetAsset<Camera>();
			Assert.Equal("Button", camera.gameObject.name);
		}

		[Fact]
		public void AMissingBundleOrAssetIsReportedAsAnError()
		{
			var abs = InitializedAbs();

			var missingBundle = Load(abs.LoadAssetAsync<TextAsset>("sounds", "Jingle"));
			Assert.False(missingBundle.IsSuccess());
			Assert.Equal("The manifest has no bundle sounds", missingBundle.ErrorMessage);

			var promise = new LoadAssetPromise<TextAsset> { Reference = new AssetBundleReference("ui", "Farewell") }
				.HandleAndReturn(new GameObject().AddComponent<Bootstrap>());
			Assert.True(EngineHost.RunUntil(() => !promise.Pending, 10));
			Assert.Equal(LoadAssetError.UnableToLoadBundle, promise.Error);
		}

		[Fact]
		public void RequiredBundlesDownloadAsABatchWithItsProgress()
		{
			var abs = InitializedAbs("ui", "shared");
			Assert.Equal(2, abs.RequiredAssetBundleCount);

			var batch = abs.DownloadAllRequiredAssetBundles();
			var progress = new List<float>();
			batch.OnProgress.AddListener(b => progress.Add(b.Progress));
			Assert.True(EngineHost.RunUntil(batch.IsDone, 10));

			Assert.Equal(new List<float> { 0.5f, 1f }, progress);
			Assert.True(batch.IsSuccess());
			Assert.Equal(2, abs.GetAssetBundleReferenceCount("shared"));
		}

		[Fact]
		public void ABundleUnloadsWhenItsLastReferenceGoes()
		{
			var abs = InitializedAbs();
			Load(abs.LoadAssetAsync<TextAsset>("ui", "Greeting"));
			Load(abs.LoadAssetAsync<TextAsset>("ui", "Greeting"));
			Assert.Equal(2, abs.GetAssetBundleReferenceCount("ui"));

			Assert.False(abs.UnloadAssetBundle("ui"));
			Assert.Equal(1, abs.GetAssetBundleReferenceCount("ui"));
			Assert.True(abs.UnloadAssetBundle("ui"));
			Assert.False(abs.HasLoadedAssetBundle("ui"));
			Assert.False(abs.HasLoadedAssetBundle("shared"));

			Load(abs.LoadAssetAsync<TextAsset>("ui", "Greeting"));
			Load(abs.LoadAssetAsync<TextAsset>("ui", "Greeting"));
			Assert.True(abs.UnloadAssetBundle("ui", forceUnloadBundle: true));
			Assert.Equal(1, abs.GetAssetBundleReferenceCount("shared"));
		}
	}
}
