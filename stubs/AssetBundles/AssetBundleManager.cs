// Stand-in for the AssetBundleManager package (global namespace AssetBundles) that the asset-bundle system extends.
// Bundles come from a folder: <root>/<platform>/manifest.json maps each bundle name to its dependencies, and each
// bundle is the folder <root>/<platform>/<bundle name> holding its assets (see UnityEngine.AssetBundle). The root is
// BaseDownloadingURL (a file:// URL or a path), or the streaming assets. Loads count references; operations advance
// on each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;
		public int ReferenceCount;

		public LoadedAssetBundle(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
			ReferenceCount = 1;
		}
	}

	public static class AssetBundleManager
	{
		public const string EmptyAssetName = "<bundle>";
		public static readonly Type EmptyAssetType = typeof(Object);

		private static readonly List<AssetBundleLoadOperation> s_inProgress = new List<AssetBundleLoadOperation>();
		private static readonly Dictionary<string, LoadedAssetBundle> s_loaded = new Dictionary<string, LoadedAssetBundle>();
		private static readonly Dictionary<string, string> s_errors = new Dictionary<string, string>();
		private static Dictionary<string, string[]> s_manifest;
		private static string s_folder;

		static AssetBundleManager()
		{
			EngineHost.FrameTick += () =>
			{
				foreach (var operation in s_inProgress.ToArray())
				{
					if (operation.Update())
					{
						s_inProgress.Remove(operation);
					}
				}
			};
		}

		public static string BaseDownloadingURL { get; set; } = "";
		public static float WWWRequestTimeout { get; set; }
		public static string[] ActiveVariants { get; set; } = new string[0];

		public static string GetCurrentPlatform() =>
			Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : Application.platform.ToString().Replace("Player", "").Replace("Editor", "");

		private static T Start<T>(T operation) where T : AssetBundleLoadOperation
		{
			s_inProgress.Add(operation);
			return operation;
		}

		public static AssetBundleLoadManifestOperation Initialize(bool forceManifestFromStreaming) =>
			Start(new AssetBundleLoadManifestOperation(forceManifestFromStreaming));

		/// <summary>Reads the manifest; a new manifest replaces the bundles loaded before. Returns the error, or null.</summary>
		internal static string LoadManifest(bool fromStreaming)
		{
			string root = fromStreaming ? Application.streamingAssetsPath : BaseDownloadingURL;
			if (Uri.TryCreate(root, UriKind.Absolute, out var uri) && !uri.IsFile)
			{
				return $"Only local bundle folders are served here, not {root}";
			}
			string folder = Path.Combine(uri != null ? uri.LocalPath : root ?? "", GetCurrentPlatform());
			string path = Path.Combine(folder, "manifest.json");
			if (!File.Exists(path))
			{
				return $"There is no manifest at {path}";
			}
			try
			{
				s_manifest = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
			}
			catch (JsonException e)
			{
				return $"The manifest at {path} is not valid: {e.Message}";
			}
			foreach (var bundle in s_loaded.Values) bundle.m_AssetBundle.Unload(false);
			s_loaded.Clear();
			s_errors.Clear();
			s_folder = folder;
			return null;
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type, bool simulate)
		{
			LoadAssetBundle(assetBundleName);
			return Start(new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type));
		}

		public static AssetBundleLoadOperation LoadAssetBundleAsync(string assetBundleName) =>
			LoadAssetAsync(assetBundleName, EmptyAssetName, EmptyAssetType, false);

		public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
		{
			LoadAssetBundle(assetBundleName);
			return Start(new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive));
		}

		/// <summary>Loads a bundle with its dependencies, or adds a reference to each when loaded already.</summary>
		private static void LoadAssetBundle(string assetBundleName)
		{
			s_errors.Remove(assetBundleName);
			if (s_manifest == null || !s_manifest.ContainsKey(assetBundleName ?? ""))
			{
				s_errors[assetBundleName ?? ""] = s_manifest == null
					? "AssetBundleManager is not initialized"
					: $"The manifest has no bundle {assetBundleName}";
				return;
			}
			foreach (var name in GetAllDependencies(assetBundleName).Append(assetBundleName))
			{
				if (s_loaded.TryGetValue(name, out var loaded))
				{
					loaded.ReferenceCount++;
					continue;
				}
				var bundle = AssetBundle.LoadFromFile(Path.Combine(s_folder, name));
				if (bundle == null)
				{
					s_errors[name] = $"There is no folder for bundle {name} in {s_folder}";
					continue;
				}
				s_loaded[name] = new LoadedAssetBundle(bundle);
				File.WriteAllText(Caching.MarkOf(name), Path.Combine(s_folder, name));
			}
		}

		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			var names = s_manifest != null && s_manifest.ContainsKey(assetBundleName ?? "")
				? GetAllDependencies(assetBundleName).Append(assetBundleName)
				: new[] { assetBundleName ?? "" };
			error = names.Where(s_errors.ContainsKey).Select(n => s_errors[n]).FirstOrDefault();
			return error == null && s_loaded.TryGetValue(assetBundleName ?? "", out var loaded) ? loaded : null;
		}

		/// <summary>Drops a reference to the bundle and to each dependency; each goes at 0 references or when forced.</summary>
		public static bool UnloadAssetBundle(string assetBundleName, bool forceUnloadBundle, bool forceUnloadDependencies)
		{
			bool isUnloaded = Release(assetBundleName, forceUnloadBundle);
			foreach (var dependency in GetAllDependencies(assetBundleName))
			{
				Release(dependency, forceUnloadDependencies);
			}
			return isUnloaded;
		}

		private static bool Release(string assetBundleName, bool force)
		{
			if (!s_loaded.TryGetValue(assetBundleName, out var loaded) || (--loaded.ReferenceCount > 0 && !force))
			{
				return false;
			}
			loaded.m_AssetBundle.Unload(false);
			return s_loaded.Remove(assetBundleName);
		}

		public static string[] GetAllDependencies(string assetBundleName)
		{
			var result = new List<string>();
			var pending = new Queue<string>(s_manifest != null && s_manifest.TryGetValue(assetBundleName, out var direct) ? direct : new string[0]);
			while (pending.Count > 0)
			{
				string name = pending.Dequeue();
				if (name == assetBundleName || result.Contains(name)) continue;
				result.Add(name);
				if (s_manifest.TryGetValue(name, out var next)) foreach (var n in next) pending.Enqueue(n);
			}
			return result.ToArray();
		}

		public static int GetAllDependenciesCount(string assetBundleName) => GetAllDependencies(assetBundleName).Length;

		public static List<string> GetAllAssetBundles() => s_manifest?.Keys.ToList() ?? new List<string>();

		public static IEnumerable<string> GetAllAssetBundlesWithVariant() => GetAllAssetBundles().Where(n => n.Contains('.'));

		public static bool IsAssetBundleDownloaded(string assetBundleName) => s_loaded.ContainsKey(assetBundleName);

		public static bool IsAssetBundleCached(string assetBundleName) => File.Exists(Caching.MarkOf(assetBundleName));

		public static bool IsAssetBundleInStreamingAssets(string assetBundleName, bool isPlatformFolder) =>
			Directory.Exists(isPlatformFolder
				? Path.Combine(Application.streamingAssetsPath, GetCurrentPlatform(), assetBundleName)
				: Path.Combine(Application.streamingAssetsPath, assetBundleName));

		public static bool RemoveAssetBundleFromCache(string assetBundleName, bool removeDependencies)
		{
			var names = removeDependencies ? GetAllDependencies(assetBundleName).Append(assetBundleName) : new[] { assetBundleName };
			bool isRemoved = false;
			foreach (var name in names.Where(IsAssetBundleCached))
			{
				File.Delete(Caching.MarkOf(name));
				isRemoved = true;
			}
			return isRemoved;
		}
	}
}
