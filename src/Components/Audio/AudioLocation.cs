/*
 * Runs a pool of AudioSources for one AudioLocationConfig. Initialize registers with AudioManager
 * and rebuilds a child hierarchy holding MaxConcurrentAudio wrapped sources, each set up by
 * AudioLocationConfig.Apply. Callers get sources through ValidateAudioSource, using either the
 * preferred index or the first unused wrapper. They release them through FreeAvailableAudioSource
 * or DisposeAudioSample, and OnDisable clears every in-use flag at once. Most pool methods return
 * null, -1 or false until Initialize succeeds, so the static factories call Initialize with
 * isRuntimeOnly false. Config edits arrive through the OnValidated listener, which reapplies
 * settings to the existing sources without rebuilding them.
 */
using System;
using System.Collections.Generic;
using NORLAFEN.Components.Base.Interfaces;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.AssetValidation;
using NORLAFEN.Components.Utilities.Attributes;
using NORLAFEN.Components.Utilities.Data;
using NORLAFEN.Components.Utilities.Exceptions;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Log = NORLAFEN.Components.Logging.Log;
using Object = UnityEngine.Object;

namespace NORLAFEN.Components.Audio
{
	[HelpURL("https://docs.example/wiki/pages/viewpage.action?pageId=75169947")]
	[DisallowMultipleComponent]
	[ExecuteInEditMode]
	public class AudioLocation : MonoBehaviour, IChangeable
	{
		/// <summary>
		/// Lowest value the preferred index may hold; OnChanged raises anything below it to this,
		/// and Reset uses it as the default.
		/// </summary>
		public const int AudioSourceIndexDefault = 0;
		
		/// <summary>
		/// DestroyAudioLocationsGO matches children by exact name against this and
		/// AudioLocationsGOName, so changing either leaves an earlier hierarchy in place on
		/// rebuild.
		/// </summary>
		private const string AudioLocationConfigsGOName = "AudioLocationConfigs";
		/// <summary>
		/// {0} is the config asset's name.
		/// </summary>
		private const string CreatedAudioLocationGOName = "CreatedAudioLocation_{0}";
		private const string AudioLocationsGOName = "AudioLocations";
		/// <summary>
		/// {0} is the config asset's name; this object is the parent of every pooled source.
		/// </summary>
		private const string AudioLocationGOName = "AudioLocation_{0}";
		/// <summary>
		/// {0} is the pool index, so children are AudioSource_0, AudioSource_1 and so on, in the
		/// same order as the wrapper list.
		/// </summary>
		private const string AudioSourceGOName = "AudioSource_{0}";
		
		[Header("Required")]
		[Tooltip("Stores settings for this AudioLocation and its AudioSources.")]
		[SerializeField]
		private AudioLocationConfig _audioLocationConfig;

		/// <summary>
		/// Set only by the first successful Initialize and never cleared here, so every pool method
		/// depends on it and later Initialize calls do nothing.
		/// </summary>
		private bool _isInitialized = false;

		/// <summary>
		/// Invoked at the end of OnDestroy, after the config listener has been removed.
		/// </summary>
		[HideInInspector] public AudioLocationEvent OnDestroyed = new AudioLocationEvent();

		/// <summary>
		/// When enabled, ValidateAudioSource hands out the source at this index instead of claiming
		/// a free one, and it does not mark that source used.
		/// </summary>
		[Header("Optional")]
		[Tooltip("Use predictable AudioSource index. If unset, a 'next available' index will be calculated for use.")]
		[SerializeField]
		private NumericIntToggle _preferredAudioSourceIndex = new NumericIntToggle(AudioSourceIndexDefault, false, "(Default)");
		
		/// <summary>
		/// One wrapper per pooled AudioSource, in creation order; a wrapper's list position equals
		/// the number in its child's name and is the index GetAudioSourceByIndex reads.
		/// </summary>
		private readonly List<AudioSourceWrapper> _audioSourceWrappers = new List<AudioSourceWrapper>();

		// .------------------------------------
		// STATIC
		// .------------------------------------
		
		public static AudioLocation CreateAudioLocation(AudioLocationConfig audioLocationConfig, Transform parent = null)
		{
			// The component is added before any config is assigned, so Awake cannot have
			// initialized it; assignment and Initialize follow explicitly.
			var gameObject = AudioManager.CreateGameObjectSafe(string.Format(CreatedAudioLocationGOName, audioLocationConfig.name));
			var audioLocation = gameObject.AddComponent<AudioLocation>();
			SetParent(gameObject.transform, parent);
			// Assigning through the property also subscribes Asset_OnValidated to the config.
			audioLocation.AudioLocationConfig = audioLocationConfig;
			// isRuntimeOnly false lets the pool be built even when not playing.
			audioLocation.Initialize(audioLocation.AudioLocationConfig, false);
			return audioLocation;
		}
		
		// .------------------------------------
		// UNITY
		// .------------------------------------
		
		protected void OnEnable()
		{
			// Removing first keeps a single subscription if OnEnable runs more than once.
			SceneManager.sceneLoaded -= SceneManager_OnSceneLoaded;
			SceneManager.sceneLoaded += SceneManager_OnSceneLoaded;
		}

		protected void Awake()
		{
			// Scene-placed components initialize here with isRuntimeOnly true, so outside play
			// mode nothing is built.
			if (!CheckIsInitialized())
			{
				Initialize(AudioLocationConfig);
			}
		}

		public void OnValidate()
		{
			// Any inspector edit re-clamps the preferred index.
			OnChanged();
		}

		public void OnChanged()
		{
			// Only a lower bound is applied: -3 becomes 0, but 7 stays 7 even with a pool of 2,
			// and GetAudioSourceByIndex then yields null.
			_preferredAudioSourceIndex.Value = Mathf.Max(_preferredAudioSourceIndex.Value, AudioSourceIndexDefault);
			_preferredAudioSourceIndex.OnChanged();
		}

		protected void OnDisable()
		{
			SceneManager.sceneLoaded -= SceneManager_OnSceneLoaded;
			
			string name = string.Empty;
			if (AudioLocationConfig != null)
			{
				name = AudioLocationConfig.name;
			}

			Log.Audio.LogFormat(3, "AudioLocation.OnDisable() AudioLocationConfig={0}, go={1}", name, gameObject.name);
			// Only the in-use flags are cleared; wrappers and child objects stay, so re-enabling
			// returns a full pool.
			for (int i = 0; i < AudioSourceWrappers.Count; i++)
			{
				if (AudioSourceWrappers[i].IsUsed)
				{
					AudioSourceWrappers[i].IsUsed = false;
				}
			}
		}
		
		/// <summary>
		/// <para>After OnDisable()</para>
		/// </summary>
		protected void OnDestroy()
		{
			string name = string.Empty;
			if (AudioLocationConfig != null)
			{
				name = AudioLocationConfig.name;
			}

			Log.Audio.LogWarningFormat(3, "AudioLocation.OnDestroy() AudioLocationConfig={0}, go={1}", name, gameObject.name);
			// Unsubscribing stops later validations of the config from reaching this destroyed
			// component.
			if (_audioLocationConfig != null)
			{
				_audioLocationConfig.OnValidated.RemoveListener(Asset_OnValidated);
			}
			OnDestroyed.Invoke();
		}


		/// <summary>
		/// index=order in build; 
		/// mode=Single/Additive
		/// </summary>
		private void SceneManager_OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
		{
			// Throws when a scene loads while this component is enabled with no config; the
			// message includes the GameObject.
			if (_audioLocationConfig == null)
			{
				throw new ArgumentNullException(string.Format("{0}._audioLocationConfig", gameObject));
			}
		}

		// .------------------------------------
		// PUBLIC
		// .------------------------------------

		public void SoftReset()
		{
			
		}

		public void Reset()
		{
			// Restores the preferred index to 0 and disabled when Unity resets the component.
			_preferredAudioSourceIndex = new NumericIntToggle(AudioSourceIndexDefault, false, "(Default)");
		}

		protected void OnDrawGizmosSelected()
		{
			// Drawn only outside play mode, with each radius half the config value: MaxDistance
			// 100 draws radius 50, and Spread 100 also draws radius 50.
			if (_audioLocationConfig != null && !Application.isPlaying)
			{
				Gizmos.color = new UnityEngine.Color(1f,1f,1f);
				Gizmos.DrawWireSphere(transform.position, _audioLocationConfig.Spread / 2f);

				Gizmos.color = new UnityEngine.Color(0f,0.5f,0f);
				Gizmos.DrawWireSphere(transform.position, _audioLocationConfig.MinDistance / 2f);
				
				Gizmos.color = new UnityEngine.Color(0f,1f,0f);
				Gizmos.DrawWireSphere(transform.position, _audioLocationConfig.MaxDistance / 2f);
			}
		}
		
		// .------------------------------------
		// METHODS
		// .------------------------------------

		private bool CheckIsInitialized()
		{
			return _isInitialized;
		}

		/// <summary>
		/// Returns early on a null config, or when runtime-only outside play mode. Otherwise only
		/// the first call registers, stores the config and builds children, so a different config
		/// passed later is ignored.
		/// </summary>
		public void Initialize(AudioLocationConfig audioLocationConfig, bool isRuntimeOnly = true)
		{
			if (audioLocationConfig == null)
			{
				return;
			}
			
			// dont render in edit-mode
			if (isRuntimeOnly && !Application.isPlaying)
			{
				return;
			}
			
			if (!_isInitialized)
			{
				// Registration happens before the flag is set and before any source exists.
				AudioManager.Instance.RegisterAudioLocation(this);
				
				_isInitialized = true;
				_isRuntimeOnly = isRuntimeOnly;
				AudioLocationConfig = audioLocationConfig;

				Log.Audio.LogFormat(1, "{0}.Initialize!()", GetType());

				if (AudioLocationConfig != null)
				{
					RebuildChildren();
				}

				// When the config yields no wrappers, this logs an error but the component stays
				// initialized, so later takes return null and count errors.
				if (_audioSourceWrappers == null || _audioSourceWrappers.Count == 0)
				{
					Log.Audio.LogErrorFormat("AudioLocation.Initialize() FAILED, AudioLocationConfig={0}, go={1}", AudioLocationConfig, gameObject.name);
					return;
				}
			}
		}


		public string Name
		{
			// Reads straight from the config, so this fails when none is assigned.
			get { return AudioLocationConfig.name; }
		}

		/// <summary>
		/// True until Initialize stores its argument.
		/// </summary>
		public bool IsRuntimeOnly => _isRuntimeOnly;

		public List<AudioSourceWrapper> AudioSourceWrappers => _audioSourceWrappers;

		public IAsset Asset => _audioLocationConfig;

		public AudioLocationConfig AudioLocationConfig
		{
			get { return _audioLocationConfig; }

			// Detaches from the previous config. Removing before adding on the new value keeps one
			// subscription even when the same config is assigned again.
			private set
			{
				// detach previous
				if (_audioLocationConfig != null && _audioLocationConfig != value)
				{
					_audioLocationConfig.OnValidated.RemoveListener(Asset_OnValidated);
				}

				_audioLocationConfig = value;
				
				if (_audioLocationConfig != null)
				{
					_audioLocationConfig.OnValidated.RemoveListener(Asset_OnValidated);
					_audioLocationConfig.OnValidated.AddListener(Asset_OnValidated);
				}
			}
		}

		public NumericIntToggle PreferredAudioSourceIndex => _preferredAudioSourceIndex;

		private bool _isRuntimeOnly = true;
		

		/// <summary>
		/// Set by TakeAvailableAudioSource to the in-use count after a take, and by
		/// GetAudioSourceByIndex to the requested index.
		/// </summary>
		public int AudioSourcesTakenMax => _audioSourcesTakenMax;
		/// <summary>
		/// Incremented by failed takes and failed index lookups; nothing in this class resets it.
		/// </summary>
		public int AudioSourcesTakenErrorCount => _audioSourcesTakenErrorCount;

		// .------------------------------------
		// FUNCTIONS
		// .------------------------------------

		private int _audioSourcesTakenMax;
		private int _audioSourcesTakenErrorCount;

		/// <summary>
		/// Deletes direct children named AudioLocations or AudioLocationConfigs and empties the
		/// wrapper list. It then builds AudioLocations, then AudioLocation_{config}, then one
		/// AudioSource_i per slot; MaxConcurrentAudio 2 gives AudioSource_0 and AudioSource_1.
		/// </summary>
		private void RebuildChildren()
		{
			DestroyAudioLocationsGO(base.transform);
				
			if (_audioSourceWrappers.Count > 0)
			{
				_audioSourceWrappers.Clear();
			}
			
			var audioLocationsGO = MakeAudioLocationsGO(base.transform);
			var audioLocationGO = MakeAudioLocationGO(audioLocationsGO.transform, _audioLocationConfig);
			
			// make AudioSources
			for (int i = 0; i < AudioLocationConfig.MaxConcurrentAudio; i++)
			{
				AudioSourceWrapper audioSourceWrapper = MakeAudioSource(AudioLocationConfig, audioLocationGO.transform, i);
				_audioSourceWrappers.Add(audioSourceWrapper);
			}
		}

		/// <summary>
		/// Each source has its config settings applied before it enters the pool.
		/// </summary>
		private AudioSourceWrapper MakeAudioSource(AudioLocationConfig audioLocationConfig, Transform parent, int index)
		{
			var gameObject = AudioManager.CreateGameObjectSafe(string.Format(AudioSourceGOName, index));
			SetParent(gameObject.transform, parent);
			var audioSourceWrapper = new AudioSourceWrapper(gameObject.AddComponent<AudioSource>());
			audioLocationConfig.Apply(ref audioSourceWrapper, this);
			return audioSourceWrapper;
		}
		

		// .------------------------------------

		public AudioPlayable FindOrCreateNewAudioPlayable(AudioAsset audioAsset,
														  AudioSource audioSource = null,
														  AudioMixerGroup audioMixerGroup = null,
														  PlayAudioSettings playAudioSettings = null)
		{
			if (!CheckIsInitialized())
			{
				return null;
			}

			// A null source becomes the preferred or next free source, and that can itself be null
			// when nothing is free.
			audioSource = ValidateAudioSource(audioSource);
			// The factory always receives isRuntimeOnly true, whatever this location's own
			// IsRuntimeOnly is.
			return AudioPlayableFactory.FindOrCreateNewAudioPlayable(audioAsset, this, audioSource, isRuntimeOnly:true, audioMixerGroup, playAudioSettings);
		}

		public AudioPlayable CreateNewAudioPlayable(AudioAsset audioAsset,
													AudioSource audioSource = null,
													AudioMixerGroup audioMixerGroup = null,
													PlayAudioSettings playAudioSettings = null)
		{
			if (!CheckIsInitialized())
			{
				return null;
			}

			audioSource = ValidateAudioSource(audioSource);
			return AudioPlayableFactory.CreateNewAudioPlayable(audioAsset, this, audioSource, isRuntimeOnly:true, audioMixerGroup, playAudioSettings);
		}

		/// <summary>
		/// In play mode the object is destroyed after lifeSpanInSeconds; otherwise it persists and
		/// only a warning is logged.
		/// </summary>
		public static AudioLocation CreateTempAudioLocationGO(AudioLocationConfig audioLocationConfig, Vector3 position, float lifeSpanInSeconds,
															  Transform parent = null)
		{
			AudioLocation audioLocation = CreateAudioLocation(audioLocationConfig, parent);
			// SetParent kept local values, so the world position is set afterwards.
			audioLocation.transform.position = position;
			
			if (UnityEngine.Application.isPlaying)
			{
				Object.Destroy(audioLocation.gameObject, lifeSpanInSeconds);
			}
			else
			{
				Log.Audio.LogWarningFormat("CreateTempAudioLocationGO() will not Destroy() in edit-mode. That is ok.");
			}

			return audioLocation;
		}

		/// <summary>
		/// A source the caller passes is returned unchanged and not marked used. For null, the
		/// preferred index is used only while at least one source is free, and it is not marked
		/// used. Otherwise the first free source is claimed. With none free, this logs and returns
		/// null.
		/// </summary>
		private AudioSource ValidateAudioSource(AudioSource audioSource)
		{
			if (audioSource == null)
			{
				// find & play on next available AudioSource
				if (HasAvailableAudioSource)
				{
					if (PreferredAudioSourceIndex.IsEnabled)
					{
						audioSource = GetAudioSourceByIndex(PreferredAudioSourceIndex.Value);
					}
					else
					{
						audioSource = TakeAvailableAudioSource();
					}
				}
				else
				{
					Log.Audio.LogErrorFormat(gameObject, 0, "{0}.MaxConcurrentAudio={1}. Raise via inspector, or request less.", AudioLocationConfig.name, AudioLocationConfig.MaxConcurrentAudio);
				}
			}

			return audioSource;
		}
		
		// .------------------------------------

		public bool HasAvailableAudioSource => AvailableAudioSourceCount > 0;

		/// <summary>
		/// Returns the sample's source to the pool and ignores whether it was found.
		/// </summary>
		public void DisposeAudioSample (AudioSample audioSample)
		{
			FreeAvailableAudioSource(audioSample.AudioSource);
		}

		/// <summary>
		/// Returns -1 before initialization; otherwise counts unused wrappers, so a pool of 4 with
		/// 1 in use gives 3.
		/// </summary>
		public int AvailableAudioSourceCount
		{
			get
			{
				if (!CheckIsInitialized())
				{
					return -1;
				}
				
				int count = 0;
				for (int i = 0; i < _audioSourceWrappers.Count; i++)
				{
					if (!_audioSourceWrappers[i].IsUsed)
					{
						count++;
					}
				}

				if (count < 0)
				{
					Log.Audio.LogErrorFormat("{0}.AvailableAudioSourceCount Fail. ", Name);
				}

				return count;
			}
		}

		/// <summary>
		/// Claims the lowest-index unused wrapper. Before initialization it returns null without
		/// counting; with no free source it counts an error and returns null.
		/// </summary>
		public AudioSource TakeAvailableAudioSource()
		{
			if (!CheckIsInitialized())
			{
				return null;
			}

			if (HasAvailableAudioSource)
			{
				for (int i = 0; i < _audioSourceWrappers.Count; i++)
				{
					if (!_audioSourceWrappers[i].IsUsed)
					{
						_audioSourceWrappers[i].IsUsed = true;
						
						// Includes the source just claimed: taking the second of two gives 2.
						_audioSourcesTakenMax = AudioSourcesTakenCurrent();
						
						Log.Audio.LogFormat(1, "{0}.TAKE AvailableAudioSource() audioSource={1}. So AFTER we have Available={2}", GetType(), _audioSourceWrappers[i].AudioSource.name, AvailableAudioSourceCount);
						return _audioSourceWrappers[i].AudioSource;
					}
				}
			}

			_audioSourcesTakenErrorCount++;
			Log.Audio.LogErrorFormat("{0}.TakeAvailableAudioSource() Fail. ", Name);
			return null;
		}


		/// <summary>
		/// Works before initialization too, returning 0 for an empty list.
		/// </summary>
		public int AudioSourcesTakenCurrent()
		{
			int count = 0;
			for (int i = 0; i < _audioSourceWrappers.Count; i++)
			{
				if (_audioSourceWrappers[i].IsUsed)
				{
					count++;
				}
			}

			return count;
		}
		
		/// <returns>true if found.</returns>
		public bool FreeAvailableAudioSource(AudioSource audioSource)
		{
			if (!CheckIsInitialized())
			{
				return false;
			}
			
			Log.Audio.LogFormat(1, "{0}.FREE AvailableAudioSource() audioSource={1}. So BEFORE we have Available={2}", GetType(), audioSource, AvailableAudioSourceCount);
			
			if (_audioSourceWrappers != null)
			{
				for (int i = 0; i < _audioSourceWrappers.Count; i++)
				{
					if (_audioSourceWrappers[i] != null && _audioSourceWrappers[i].AudioSource == audioSource)
					{
						if (_audioSourceWrappers[i].IsUsed)
						{
							_audioSourceWrappers[i].IsUsed = false;
						}
						else
						{
							Log.Audio.LogWarningFormat(1, "{0}.FreeAvailableAudioSource() Fail. Found {1} but it was marked IsUsed={2}. Why?", Name, _audioSourceWrappers[i].AudioSource, _audioSourceWrappers[i].IsUsed);
						}
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Does not claim the source. An out-of-range index throws in the list indexer and is
		/// caught; then the error count rises, an error is optionally logged and null is returned.
		/// </summary>
		public AudioSource GetAudioSourceByIndex(int index, bool showErrors = true)
		{
			if (!CheckIsInitialized())
			{
				return null;
			}

			try
			{
				// Stored before the lookup, so it changes even when the index turns out invalid.
				_audioSourcesTakenMax = index;
				return _audioSourceWrappers[index].AudioSource;
			}
			catch (Exception)
			{
				_audioSourcesTakenErrorCount++;

				if (showErrors)
				{
					Log.Audio.LogErrorFormat("{0}.GetAudioSourceByIndex() failed for index={1}. Call HasAudioSourceByIndex() first. ", AudioLocationConfig.name, index);
				}
				return null;
			}
		}

		/// <summary>
		/// Linear search by reference; -1 means not initialized or not found.
		/// </summary>
		public int GetAudioSourceIndex(AudioSource audioSource)
		{
			if (!CheckIsInitialized())
			{
				return -1;
			}
			
			for (int i = 0; i < _audioSourceWrappers.Count; i++)
			{
				if (_audioSourceWrappers[i].AudioSource == audioSource)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Suppresses the log, but a miss still increments the error count.
		/// </summary>
		public bool HasAudioSourceByIndex(int index)
		{
			return GetAudioSourceByIndex(index, showErrors: false) != null;
		}
		
		/// <summary>
		/// Linear search by reference; null means not initialized or not found.
		/// </summary>
		public AudioSourceWrapper GetAudioSourceWrapper(AudioSource audioSource)
		{
			if (!CheckIsInitialized())
			{
				return null;
			}

			for (int i = 0; i < _audioSourceWrappers.Count; i++)
			{
				if (_audioSourceWrappers[i].AudioSource == audioSource)
				{
					return _audioSourceWrappers[i];
				}
			}

			return null;
		}

		public bool HasAudioSourceWrapper(AudioSource audioSource)
		{
			return GetAudioSourceWrapper(audioSource) != null;
		}

		// .------------------------------------
		// OBJECT
		// .------------------------------------

		public override string ToString()
		{
			ToStringObject toStringObject = new ToStringObject(this, true);
			toStringObject.AddMember("AudioLocationConfig", AudioLocationConfig.name);
			// Unity's overloaded equality makes this true for a destroyed component, and the ID is
			// then recorded as null.
			if (this == null || gameObject == null)
			{
				toStringObject.AddMember("ID", null);
			}
			else
			{
				toStringObject.AddMember("ID", gameObject.GetInstanceID());
			}

			return toStringObject.ToString();
		}

		// .------------------------------------
		// GAMEOBJECTS
		// .------------------------------------

		public static List<AudioLocation> CreateAudioLocations(List<AudioLocationConfig> audioLocationConfigs, Transform parent)
		{
			// Puts every created location under one new AudioLocations object, and each location
			// then builds its own AudioLocations child.
			Log.Audio.LogFormat(2, "AudioLocation.CreateAudioLocations()");

			var audioLocations = new List<AudioLocation>();

			var audioLocationsGO = MakeAudioLocationsGO(parent);

			// make audio locations
			for (int i = 0; i < audioLocationConfigs.Count; i++)
			{
				AudioLocation audioLocation = CreateAudioLocation(audioLocationConfigs[i], audioLocationsGO.transform);
				audioLocations.Add(audioLocation);
			}

			return audioLocations;
		}

		public static GameObject MakeAudioLocationsGO(Transform parent)
		{
			GameObject audioLocationsGO = AudioManager.CreateGameObjectSafe(AudioLocationsGOName);
			SetParent(audioLocationsGO.transform, parent);
			return audioLocationsGO;
		}

		public static GameObject MakeAudioLocationConfigsGO(Transform parent)
		{
			GameObject audioLocationConfigsGO = AudioManager.CreateGameObjectSafe(AudioLocationConfigsGOName);
			SetParent(audioLocationConfigsGO.transform, parent);
			return audioLocationConfigsGO;
		}
		
		private static GameObject MakeAudioLocationGO(Transform parent, AudioLocationConfig audioLocationConfig)
		{
			GameObject go = AudioManager.CreateGameObjectSafe(string.Format(AudioLocationGOName, audioLocationConfig.name));
			SetParent(go.transform, parent);
			return go;
		}
        
		/// <summary>
		/// worldPositionStays false keeps the local transform values; a null parent moves the child
		/// to the scene root.
		/// </summary>
		private static void SetParent(Transform child, Transform parent)
		{
			child.transform.SetParent(parent, worldPositionStays:false);

		}

		/// <summary>
		/// Removes only direct children with these exact names.
		/// </summary>
		public static void DestroyAudioLocationsGO(Transform parent)
		{
			DestroyAllChildrenNamed(parent, AudioLocationConfigsGOName);
			DestroyAllChildrenNamed(parent, AudioLocationsGOName);
		}

		private static void DestroyAllChildrenNamed(Transform parent, string nameToDestroy)
		{
			// Only direct children are checked; deeper objects with the same name are kept.
			foreach (Transform child in parent.transform)
			{
				// The first test uses Unity's null check, which also catches destroyed objects.
				if (child != null && !ReferenceEquals(child, null) && child.name == nameToDestroy)
				{
					GameObject chillGameObject = child.gameObject;
					AudioManager.DestroySafe(chillGameObject);
				}
			}
		}

		// .------------------------------------

		/// <summary>
		/// <para>Passive observer. Must respond to AudioLocationConfig changes.</para>
		/// </summary>
		public void Asset_OnValidated(IAsset asset)
		{
			// Any validated asset triggers a full reapply; the argument is not inspected.
			Refresh(isAssetChanged: true);
		}
		
		/// <summary>
		/// Reapplies the current config to each existing source. The pool size stays fixed, because
		/// only the first Initialize runs RebuildChildren.
		/// </summary>
		public void Refresh(bool isAssetChanged)
		{
			for (int i = 0; i < _audioSourceWrappers.Count; i++)
			{
				AudioSourceWrapper audioSourceWrapper = _audioSourceWrappers[i];
				_audioLocationConfig.Apply(ref audioSourceWrapper, this);
			}
		}
	}
}
