/*
 * Binds an event that a target GameObject raises to one audio action (play, pause, unpause or
 * stop) on an AudioPlayable taken from an AudioLocation. Initialize registers a callback with the
 * EventType for the target and disposes any earlier playable. It then resolves a location, falling
 * back to the AudioManager default, and finds or creates the playable before raising
 * OnInitialized. When the event fires, the callback calls Execute, which initializes lazily and
 * checks the target's active state; ExecuteUnsafe then dispatches on the action type. Setting
 * AudioLocation reinitializes, and Dispose releases the playable and the listener.
 */
using System;
using NORLAFEN.Components.Audio.Settings;
using NORLAFEN.Components.Events;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Exceptions;
using NORLAFEN.Components.Utilities.Scriptables;
using UnityEngine;
using UnityEngine.Events;
using EventType = NORLAFEN.Components.Events.EventType;


namespace NORLAFEN.Components.Audio
{
	[Serializable]
	public class AudioPlayableTriggerObject
	{
		[Tooltip("When the Target fires the Event Type, the Action Type occurs on the created AudioPlayable.")]
		[SerializeField][ScriptablesPopup(typeof(EventType))]
		private EventType _eventType;
		
		[Tooltip("This Asset seeds the created AudioPlayable.")]
		[SerializeField]
		private AudioAsset _audioAsset;
		
		[Tooltip("When the Target fires the Event Type, the Action Type occurs on the created AudioPlayable.")]
		[SerializeField]
		private GameObject _target;
		
		[Tooltip("When the Target fires the Event Type, the Action Type occurs on the created AudioPlayable.")]
		[SerializeField]
		private ActionType _actionType;
		
		[Tooltip("This determines the 3D location the AudioSource will play from. If unset, a default is used.")]
		[SerializeField]
		public AudioLocation _audioLocation;
		
		[Tooltip("Stores overrides used when the Action Type occurs. If unset, none is used.")]
		[SerializeField]
		public AudioSettingsAsset _audioSettingsAsset;


		/// <summary>
		/// Assigned only in Initialize; each full re-initialization disposes the previous instance
		/// before replacing it.
		/// </summary>
		private AudioPlayable _audioPlayable;
		private bool _isInitialized;
		/// <summary>
		/// Created once and then reused, so the RemoveListener call in Initialize matches this same
		/// delegate instance and a re-initialization never registers it twice.
		/// </summary>
		private UnityAction<object> _executeCallBack;

		[HideInInspector]
		public AudioPlayableTriggerEvent OnInitialized = new AudioPlayableTriggerEvent();

		[SerializeField]
		private bool _isEnabled = true;
		[HideInInspector][SerializeField]
		public bool IsEnabledFieldShownInEditor = true;

		public UnityAction<object> ExecuteCallback
		{
			get { return _executeCallBack; }
		}

		public bool IsInitialized
		{
			get { return _isInitialized; }
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { _isEnabled = value; }
		}

		public AudioLocation AudioLocation
		{
			get { return _audioLocation; }
			set
			{
				_audioLocation = value;
				// Builds a fresh playable from the new location; if the target or event type is
				// missing, Initialize returns early and IsInitialized stays false.
				Reinitialize();
			}
		}

		public AudioAsset AudioAsset
		{
			get { return _audioAsset; }
		}

		public ActionType ActionType
		{
			get { return _actionType; }
			set { _actionType = value; }
		}

		public EventType EventType
		{
			get { return _eventType; }
			set { _eventType = value; }
		}

		public GameObject Target
		{
			get { return _target; }
			set { _target = value; }
		}

		public AudioPlayable AudioPlayable
		{
			get
			{
				// May still return null when initialization returned early for lack of a target or
				// event type.
				CheckIsInitialized();
				return _audioPlayable;
			}
		}

		public bool CanPerformAction
		{
			// Reads _audioPlayable without initializing, so it is only meaningful after Initialize
			// has created the playable.
			get
			{
				bool canPerformAction = false;

				switch (_actionType)
				{
					case ActionType.Play:
						canPerformAction = _audioPlayable.CanPlay;
						break;
					case ActionType.Pause:
						canPerformAction = _audioPlayable.CanPause;
						break;
					case ActionType.Unpause:
						canPerformAction = _audioPlayable.CanUnpause;
						break;
					case ActionType.Stop:
						canPerformAction = _audioPlayable.CanStop;
						break;
					default:
						// An ActionType value outside the four handled cases throws.
						SwitchDefaultException.Throw(_actionType);
						break;
				}

				return canPerformAction;
			}
		}

		/// <summary>
		/// Returns false when Initialize returned early, which makes Execute do nothing rather than
		/// fail.
		/// </summary>
		protected bool CheckIsInitialized()
		{
			if (_isInitialized == false)
			{
				Initialize();
			}

			return _isInitialized;
		}

		public void Reinitialize()
		{
			// Clearing the flag first makes Initialize run its full body even when it has already
			// succeeded.
			_isInitialized = false;
			Initialize();
		}
		
		public virtual void Initialize()
		{
			if (_isInitialized == false)
			{
				// A missing target or event type counts as not configured and returns quietly with
				// the flag still false, whereas a missing audio asset throws below.
				if (_target == null)
				{
					return;
				}

				if (EventType == null || EventType == EventTypes.None)
				{
					return;
				}

				if (_audioAsset == null)
				{
					throw new ArgumentNullException("_audioAsset");
				}

				if (_executeCallBack == null)
				{
					// The callback ignores its argument and checks _isEnabled at the moment it
					// fires, so disabling needs no unregistering.
					_executeCallBack = delegate(object a)
					{
						if (_isEnabled)
						{
							Execute();
						}
					};
				}

				// Removing before adding keeps exactly one registration across repeated
				// initializations.
				EventType.RemoveListener(Target, ExecuteCallback);
				EventType.AddListener(Target, ExecuteCallback);

				if (_audioPlayable != null)
				{
					_audioPlayable.Dispose();
				}

				// Initialize the AudioPlayable.
				if (_audioLocation == null && AudioManager.Instance.HasDefaultAudioLocation)
				{
					_audioLocation = AudioManager.Instance.GetDefaultAudioLocation();
				}

				if (_audioLocation == null)
				{
					throw new ArgumentNullException("audioLocation");
				}

				// Get the preferred AudioSource from which to play from, if it is enabled and exists.
				AudioSource preferredAudioSource = null;
				// The preferred source is used only when its index option is enabled and that
				// index exists; otherwise null is passed and the location chooses.
				if (_audioLocation.PreferredAudioSourceIndex.IsEnabled && _audioLocation.HasAudioSourceByIndex(_audioLocation.PreferredAudioSourceIndex.Value))
				{
					preferredAudioSource = _audioLocation.GetAudioSourceByIndex(_audioLocation.PreferredAudioSourceIndex.Value, true);
				}
				
				_audioLocation.OnDestroyed.AddListener(AudioLocation_OnDestroyed);
				_audioPlayable = _audioLocation.FindOrCreateNewAudioPlayable(_audioAsset, preferredAudioSource, null, null);

				if (_audioPlayable == null)
				{
					throw new ArgumentNullException("_audioPlayable");
				}
				// Set before the state callback and OnInitialized, so subscribers that read
				// AudioPlayable see it initialized and do not trigger Initialize again.
				_isInitialized = true;

				_audioPlayable.OnStateChanged.RemoveListener(AudioPlayable_OnStateChanged);
				_audioPlayable.OnStateChanged.AddListener(AudioPlayable_OnStateChanged);
				// Called once directly so that subclasses handle the playable's current state
				// without waiting for a change.
				AudioPlayable_OnStateChanged(_audioPlayable);

				// Fire events...
				OnInitialized.Invoke(this);

				// Runs through the callback, so the _isEnabled check still applies to an immediate
				// execution.
				if (EventType.WillExecuteImmediately)
				{
					ExecuteCallback(Target);
				}
			}
		}

		public void Dispose()
		{
			if (_audioPlayable != null)
			{
				_audioPlayable.Dispose();
			}
			
			// Guarded because Initialize may have returned before it created the callback or
			// registered it.
			if (EventType != null && Target != null && ExecuteCallback != null)
			{
				EventType.RemoveListener(Target, ExecuteCallback);
			}
		}

		// This can be overwritten by subclasses to implement AudioPlayable_OnStateChanged...
		protected virtual void AudioPlayable_OnStateChanged(AudioPlayable audioPlayable)
		{
		}

		private void AudioLocation_OnDestroyed()
		{
		}

		public void Execute()
		{
			if (IsEnabled == false)
			{
				return;
			}
			
			// Order matters: enabled check, then lazy initialization, then the target's active
			// state, which is skipped when the event type does not require it.
			if (CheckIsInitialized())
			{
				// To check to see if it can perform its action, you need to see if Target is active in the hierarchy.
				if (_target.activeInHierarchy || EventType.OnlyExecuteIfTargetActiveInHierarchy == false)
				{
					ExecuteUnsafe();
				}
			}
		}

		private void ExecuteUnsafe()
		{
			Log.Audio.LogFormat(1, "ExecuteUnsafe() Calling {0} from {1}", _audioPlayable.Name, Target.name);
			switch(_actionType)
			{
				case ActionType.Play:
					// Play and Stop pass optional settings, which may be null, while Pause and
					// Unpause only set IsPaused.
					_audioPlayable.Play(GetAudioPlayablePlaySettings());
					break;
				case ActionType.Pause:
					_audioPlayable.IsPaused = true;
					break;
				case ActionType.Unpause:
					_audioPlayable.IsPaused = false;
					break;
				case ActionType.Stop:
					_audioPlayable.Stop(GetAudioPlayableStopSettings());
					break;
				default:
					SwitchDefaultException.Throw(_actionType);
					break;
			}
		}

		/// <summary>
		/// Returns null when no settings asset is set; an asset of another type logs a warning, and
		/// playback goes ahead with null settings.
		/// </summary>
		private PlayAudioSettings GetAudioPlayablePlaySettings()
		{
			// Get the overrides if they exist,
			if (_audioSettingsAsset != null)
			{
				PlayAudioSettingsAsset p = _audioSettingsAsset as PlayAudioSettingsAsset;

				if (p != null)
				{
					return p.PlayAudioSettings;
				}

				Log.Audio.LogWarningFormat("{0}.Stop() FAILED: If settingsAsset are passed, they must be of type 'PlayAudioSettingsAsset' not {1}.", GetType(), _audioSettingsAsset);
			}

			return null;
		}

		/// <summary>
		/// Mirrors the play lookup: it returns null when the asset is absent or not a
		/// StopAudioSettingsAsset.
		/// </summary>
		private StopAudioSettings GetAudioPlayableStopSettings()
		{
			// Get the overrides if they exist,
			if (_audioSettingsAsset != null)
			{
				StopAudioSettingsAsset p = _audioSettingsAsset as StopAudioSettingsAsset;

				if (p != null)
				{
					return p.StopAudioSettings;
				}

				Log.Audio.LogWarningFormat("{0}.Stop() FAILED: If settingsAsset are passed, they must be of type 'StopAudioSettingsAsset' not {1}.", GetType(), _audioSettingsAsset);
			}
			
			return null;
		}

		public override string ToString()
		{
			// Reads _eventType.name and _audioAsset.name, so both must be assigned for this to
			// succeed.
			ToStringObject toStringObject = new ToStringObject(this, true);
			toStringObject.AddMember("EventType", _eventType.name);
			toStringObject.AddMember("Target", _target);
			toStringObject.AddMember("ActionType", _actionType.ToString());
			toStringObject.AddMember("AudioAsset", _audioAsset.name);
			toStringObject.AddMember("Enabled", IsEnabled);
			return toStringObject.ToString();
		}
		
	}
}
