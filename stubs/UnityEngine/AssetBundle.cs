// Stand-in for UnityEngine.AssetBundle and Caching. A bundle is a folder whose files are its assets: a file whose
// text names a builder of AssetBundle.Builders (registered by the start or a test) gives what the builder makes,
// any other file gives a TextAsset of its text. Caching keeps a mark per cached bundle in a folder of the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		/// <summary>Host side (not Unity API): the builders of code-made assets, by the name a bundle file holds.</summary>
		public static readonly Dictionary<string, Func<Object>> Builders = new Dictionary<string, Func<Object>>();

		private readonly string _folder;
		private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		private AssetBundle(string folder)
		{
			_folder = folder;
			name = Path.GetFileName(folder);
		}

		public static AssetBundle LoadFromFile(string path) => Directory.Exists(path) ? new AssetBundle(path) : null;

		private string FindFile(string assetName) => Directory.GetFiles(_folder).FirstOrDefault(f =>
			string.Equals(Path.GetFileName(f), Path.GetFileName(assetName), StringComparison.OrdinalIgnoreCase) ||
			string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(assetName), StringComparison.OrdinalIgnoreCase));

		public bool Contains(string assetName) => FindFile(assetName) != null;

		public Object LoadAsset(string assetName, Type type)
		{
			string file = FindFile(assetName);
			if (file == null)
			{
				return null;
			}
			if (!_loaded.TryGetValue(file, out var asset))
			{
				string text = File.ReadAllText(file);
				asset = Builders.TryGetValue(text.Trim(), out var build) ? build() : new TextAsset(text);
				asset.name = Path.GetFileNameWithoutExtension(file);
				_loaded[file] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
		public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();
		public Object[] LoadAllAssets(Type type) =>
			Directory.GetFiles(_folder).Select(f => LoadAsset(Path.GetFileName(f), type)).Where(a => a != null).ToArray();

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (var asset in _loaded.Values) DestroyImmediate(asset);
			}
			_loaded.Clear();
			_destroyed = true;
		}
	}

	public struct Cache
	{
		public string path;
		public long spaceFree => new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace;
		public long spaceOccupied => Directory.GetFiles(path).Sum(f => new FileInfo(f).Length);
	}

	public static class Caching
	{
		private static string Folder
		{
			get
			{
				string folder = Path.Combine(Application.temporaryCachePath, "AssetBundles");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		public static bool ready => true;
		public static Cache currentCacheForWriting => new Cache { path = Folder };

		public static bool ClearCache()
		{
			foreach (var file in Directory.GetFiles(Folder)) File.Delete(file);
			return true;
		}

		/// <summary>Stand-in side: the mark of a cached bundle; it holds the folder the bundle came from.</summary>
		internal static string MarkOf(string bundleName) => Path.Combine(Folder, Uri.EscapeDataString(bundleName));
	}
}
