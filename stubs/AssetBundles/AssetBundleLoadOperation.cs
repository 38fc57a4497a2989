// Stand-in for the operations of the AssetBundleManager package (global namespace AssetBundles): yieldable in a
// coroutine, advanced by AssetBundleManager on each frame. Update() answers true once the operation is done.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public const float UnknownProgress = -1f;
		public const float CompleteProgress = 1f;

		/// <summary>Raised once, when the operation is done.</summary>
		public UnityEvent OnIsDone = new UnityEvent();

		public object Current => null;
		public bool MoveNext() => !IsDone();
		public void Reset() { }

		public virtual float Progress => IsDone() ? CompleteProgress : 0f;
		public virtual bool IsSuccess() => IsDone();
		public abstract bool Update();
		public abstract bool IsDone();
	}

	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		public abstract T GetAsset<T>() where T : Object;
	}

	/// <summary>Loads an asset of a bundle the manager has loaded (the bundle only for EmptyAssetName).</summary>
	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
	{
		protected readonly string _assetBundleName;
		private readonly string _assetName;
		private readonly Type _type;
		private Object _asset;
		private bool _isDone;

		public AssetBundleLoadAssetOperationFull(string assetBundleName, string assetName, Type type)
		{
			_assetBundleName = assetBundleName;
			_assetName = assetName;
			_type = type;
		}

		public string DownloadingError { get; private set; }
		public bool HasDownloadingError => !string.IsNullOrEmpty(DownloadingError);

		public override bool IsDone() => _isDone;
		public override bool IsSuccess() => _isDone && !HasDownloadingError;

		public override bool Update()
		{
			if (!_isDone)
			{
				DownloadingError = Load();
				_isDone = true;
				OnIsDone.Invoke();
			}
			return true;
		}

		/// <summary>Does the work; returns the error, or null.</summary>
		protected virtual string Load()
		{
			var bundle = AssetBundleManager.GetLoadedAssetBundle(_assetBundleName, out string error);
			if (bundle == null || _assetName == AssetBundleManager.EmptyAssetName)
			{
				return error;
			}
			_asset = bundle.m_AssetBundle.LoadAsset(_assetName, _type);
			return _asset == null ? $"There is no asset with name \"{_assetName}\" of type {_type.Name} in {_assetBundleName}" : null;
		}

		public override T GetAsset<T>()
		{
			if (_asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)))
			{
				return go.GetComponent(typeof(T)) as T;
			}
			return _asset as T;
		}
	}

	/// <summary>Reads the manifest of the bundles, from BaseDownloadingURL or from the streaming assets.</summary>
	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
	{
		public AssetBundleLoadManifestOperation(bool forceManifestFromStreaming) : base(null, null, null)
		{
			ForceManifestFromStreaming = forceManifestFromStreaming;
		}

		public bool ForceManifestFromStreaming { get; }

		protected override string Load() => AssetBundleManager.LoadManifest(ForceManifestFromStreaming);
	}

	/// <summary>Loads a scene that a bundle holds, through the SceneManager.</summary>
	public class AssetBundleLoadLevelOperation : AssetBundleLoadAssetOperationFull
	{
		private readonly string _levelName;
		private readonly bool _isAdditive;

		public AssetBundleLoadLevelOperation(string assetBundleName, string levelName, bool isAdditive)
			: base(assetBundleName, AssetBundleManager.EmptyAssetName, null)
		{
			_levelName = levelName;
			_isAdditive = isAdditive;
		}

		protected override string Load()
		{
			var bundle = AssetBundleManager.GetLoadedAssetBundle(_assetBundleName, out string error);
			if (bundle == null)
			{
				return error;
			}
			if (!bundle.m_AssetBundle.Contains(_levelName))
			{
				return $"There is no scene with name \"{_levelName}\" in {_assetBundleName}";
			}
			SceneManager.LoadScene(_levelName, _isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
			return null;
		}
	}
}
