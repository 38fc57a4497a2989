using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Tickable;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.Audio
{
    /// <summary>   The manager class for the Audio Component. This class is a <see cref="SingletonMonoBehaviour{AudioManager}" /> and has a <see cref="PrefabPathAttribute" /> which is located in the root "Resources" folder. </summary>
    [ExecuteInEditMode] // Allows live editing of the AudioLibrary from the Editor
    [HelpURL("https://docs.example/wiki/display/TOOL/Audio+Component+-+Coder+User+Manual")]
    [PrefabPath("AudioManager")]
    public class AudioManager : SingletonMonoBehaviour<AudioManager>
    {
        /// <summary>   The path to this Audio component in the the Unity MenuItem. </summary>
        public const string MenuItemPath = "Tools/Audio";

        /// <summary>   Reference to the current <see cref="AudioLibrary" />. </summary>
        [SerializeField]
        private AudioLibrary _audioLibrary;

        /// <summary>   True if is subclass initialized. </summary>
        private bool _isSubclassInitialized;

        /// <summary>   Parent object of the audio locations. </summary>
        private GameObject _audioLocationsParent = null;

        /// <summary>   List of audio audio playables. </summary>
        private List<AudioPlayable> _registeredAudioPlayables;

        /// <summary>   The registered audio locations. </summary>
        private List<AudioLocation> _registeredAudioLocations;

        /// <summary>   True if this object is paused. </summary>
        private bool _isPaused = false;

        /// <summary>   The created audio locations. </summary>
        private List<AudioLocation> _audioLocations2D;

        /// <summary> An event emitter for creating custom event emmition functionality. </summary>
        [HideInInspector]
        public AudioPlayableEvent OnRegisteredAudioPlayablesChanged = new AudioPlayableEvent();

        /// <summary>
        /// Re-raises the TickableScheduler event of the same name. The forwarding listener is only
        /// attached once RegisterTickable runs.
        /// </summary>
        [HideInInspector]
        public TickableEvent OnRegisteredTickablesChanged = new TickableEvent();

        /// <summary> Unity3D OnEnable() unregisters all audio playables. </summary>
        protected void OnEnable()
        {
            // Each enable starts from an empty playable list: existing entries are disposed and
            // listeners get the null "whole set changed" event.
            UnregisterAllAudioPlayables();
        }

        /// <summary>   Subclass initialize. </summary>
        protected override void SubclassInitialize()
        {
            // The base initialization runs before this manager builds its lists and audio
            // locations.
            base.SubclassInitialize();
            Initialize();
        }

        /// <summary> Unity3D OnDisable() calls <see cref="CleanupCompletely"/>. </summary>
        protected void OnDisable()
        {
            // Drops every location, tickable and playable this manager tracks, so a re-enable
            // starts empty.
            CleanupCompletely();
        }

        /// <summary>   Unity3D OnDestroy(). </summary>
        protected override void OnDestroy()
        {
            Log.Audio.LogFormat(3, "AudioManager.OnDestroy()");
            base.OnDestroy();
        }

        /// <summary>   Cleanup completely. </summary>
        private void CleanupCompletely()
        {
            if (IsShuttingDown)
            {
                DestroyAudioLocations();
            }

            // The order is locations, then tickables, then playables. Each call first creates its
            // list if it is null, so cleanup works even before Initialize has run.
            UnregisterAllAudioLocations();
            UnregisterAllTickables();
            UnregisterAllAudioPlayables();
        }

        /// <summary>   Check if we are initialized. </summary>
        /// <returns>   Return true if we are initialized, false if we are not. </returns>
        private bool CheckIsInitialized()
        {
            // Lazy initialization covers callers that arrive before SubclassInitialize. The caller
            // still gets false if Initialize did not set the flag.
            if (!_isSubclassInitialized)
            {
                Initialize();
            }

            return _isSubclassInitialized;
        }

        /// <summary>   Initializes this object. </summary>
        private void Initialize()
        {
            // The guard makes Initialize run once, whether SubclassInitialize or
            // CheckIsInitialized reaches it first.
            if (!_isSubclassInitialized)
            {
                _registeredTickables = new List<ITickable>();
                _registeredAudioLocations = new List<AudioLocation>();

                // The flag is set before the cleanup and rebuild below, so a CheckIsInitialized
                // reached from them does not run Initialize again. If the rebuild throws, the flag
                // stays true and Initialize is not retried.
                _isSubclassInitialized = true;
                Log.Audio.LogFormat(2, "{0}.Initialize()", GetType());
                UnregisterAllTickables();
                UnregisterAllAudioPlayables();

                // RegisterTickable and UnregisterTickable reach TickableScheduler.Instance, so the
                // scheduler is instantiated here.
                TickableScheduler.Instantiate();

                // The audio location objects are created as children of this transform, so the
                // parent is pinned to the world origin first.
                transform.position = new Vector3(0, 0, 0);
                // Throws NullReferenceException when the library has no default location config.
                RebuildAudioLocationsInternal();
            }
        }

        #region AudioLocations <--> GameObjects

        /// <summary> Rebuild audio locations. </summary>
        public void RebuildAudioLocations()
        {
            // Edit-mode only. In play mode this only logs and leaves the existing locations
            // untouched.
            if (!Application.isPlaying)
            {
                RebuildAudioLocationsInternal();
            }
            else
            {
                Log.Audio.LogFormat(2, "{0}.RebuildAudioLocations() Failed. Not available at runtime.", GetType());
            }
        }

        /// <summary> Rebuild audio locations internal. </summary>
        private void RebuildAudioLocationsInternal()
        {
            // The old location objects are destroyed before new ones are made, so repeated
            // rebuilds do not stack duplicate children under this transform.
            DestroyAudioLocations();
            CreateNewAudioLocations();
        }

        /// <summary> Destroys the audio locations. </summary>
        private void DestroyAudioLocations()
        {
            // Destruction is skipped while the singleton is shutting down.
            if (!IsShuttingDown)
            {
                AudioLocation.DestroyAudioLocationsGO(transform);
            }
        }

        /// <summary>   Creates new audio locations. </summary>
        /// <exception cref="System.NullReferenceException">    Thrown when a value that is required for this new audio locations is null.</exception>
        private void CreateNewAudioLocations()
        {
            // The default config is required. Without it no locations are built and the exception
            // propagates to the caller.
            if (_audioLibrary.DefaultAudioLocationConfig == null)
            {
                throw new System.NullReferenceException("_audioLibrary.DefaultAudioLocationConfig cannot be null.");
            }

            // Only the default config is turned into a location, so the list holds exactly one
            // config.
            var _audioLocationConfigs = new List<AudioLocationConfig>()
            {
                _audioLibrary.DefaultAudioLocationConfig
            };

            // Replaces the previous list. GetAudioLocationByType searches only this list.
            _audioLocations2D = AudioLocation.CreateAudioLocations(_audioLocationConfigs, transform);
        }
        #endregion // AudioLocations <--> GameObjects

        #region IsSavedInHierarchy (Used to prevent tagging)

        /// <summary> Gets or sets a value indicating whether this <see cref="IsSavedInHierarchy"/> is saved in hierarchy. </summary>
        /// <value> True if this <see cref="IsSavedInHierarchy"/> is saved in hierarchy, false if not. </value>
        public override bool IsSavedInHierarchy
        {
            get { return base.IsSavedInHierarchy; }
            // The assigned value is ignored, so this flag can only ever be set to true.
            set { base.IsSavedInHierarchy = true; }
        }
        #endregion // IsSavedInHierarchy (Used to prevent tagging)

        /// <summary> Gets the registered audio playables object. </summary>
        /// <value> A list of registered audio playables. </value>
        private List<AudioPlayable> RegisteredAudioPlayablesSafe
        {
            get
            {
                // Created on first access, so RegisterAudioPlayable can add before the list
                // exists.
                if (_registeredAudioPlayables == null)
                {
                    _registeredAudioPlayables = new List<AudioPlayable>();
                }

                return _registeredAudioPlayables;
            }
        }

        /// <summary>   Gets or sets a value indicating whether this object is paused. </summary>
        /// <value> True if this object is paused, false if not. </value>
        public bool IsPaused
        {
            get { return _isPaused; }
            set
            {
                _isPaused = value;

                Log.Audio.LogFormat(1, "{0}.IsPaused={1}", GetType(), _isPaused);

                // Pause all AudioPlayables that should use the AudioManager's global system for pausing (instead of app pause like GameManager.IsPaused)
                for (int i = 0; i < _registeredAudioPlayables.Count; i++)
                {
                    // Only playables whose location config uses AutoPause follow this global flag.
                    // Playables with any other PauseBehavior keep their own pause state.
                    if (_registeredAudioPlayables[i].AudioLocation.AudioLocationConfig.PauseBehavior == PauseBehavior.AutoPause)
                    {
                        // If this AudioPlayable is currently pause, but we requested it to be not paused, unpause it
                        if (_registeredAudioPlayables[i].IsPaused != _isPaused)
                        {
                            _registeredAudioPlayables[i].IsPaused = _isPaused;
                        }
                    }
                }
            }
        }

        #region Registered Tickables

        /// <summary>
        /// Tickables registered through this manager. The same tickables are also registered with
        /// TickableScheduler.
        /// </summary>
        private List<ITickable> _registeredTickables;

        /// <summary>   Gets the Tickable count. </summary>
        /// <value> The total number of tickables for this object. </value>
        public int RegisteredTickablesCount
        {
            get
            {
                // Reports 0 before Initialize has created the list.
                if (_registeredTickables == null)
                {
                    return 0;
                }

                return _registeredTickables.Count;
            }
        }
        #endregion // Registered Tickables

        /// <summary>   Gets the audio location from an audio location type. </summary>
        /// <param name="audioLocationConfig">    Type of the audio location. </param>
        /// <returns>   The audio location. </returns>
        public AudioLocation GetAudioLocationByType(AudioLocationConfig audioLocationConfig)
        {
            // A failed check is only logged. The lookup below still runs.
            if (!CheckIsInitialized())
            {
                Log.Audio.LogErrorFormat("{0}.CheckIsInitialized() failed. Why?", this);
            }

            // Null entries are skipped. Returns null when no location has this config.
            return _audioLocations2D.Find(a => a != null && a.AudioLocationConfig == audioLocationConfig);
        }

        /// <summary>   Query if this object has audio location by type. </summary>
        /// <param name="audioLocationConfig">    Type of the audio location. </param>
        /// <returns>   True if audio location by type, false if not. </returns>
        public bool HasAudioLocationByType(AudioLocationConfig audioLocationConfig)
        {
            var retval = GetAudioLocationByType(audioLocationConfig) != null;
            return retval;
        }
        /// <summary>
        /// Looks up the location built from the library's default config.
        /// </summary>
        public AudioLocation GetDefaultAudioLocation()
        {
            return GetAudioLocationByType(_audioLibrary.DefaultAudioLocationConfig);
        }

        public bool HasDefaultAudioLocation
        {
            get { return GetDefaultAudioLocation() != null; }
        }

        /// <summary>   Gets the audio playables count. </summary>
        /// <returns>   The count. </returns>
        public int RegisteredAudioPlayablesCount
        {
            get { return _registeredAudioPlayables.Count; }
        }

        /// <summary>   Query if this object is playing any registered audio playable. </summary>
        public bool IsPlayingAnyRegisteredAudioPlayable
        {
            get
            {
                // Reports false when the list does not exist yet. Null entries are skipped, and
                // the first playing entry returns true.
                if (_registeredAudioPlayables != null)
                {
                    for (int i = 0; i < _registeredAudioPlayables.Count; i++)
                    {
                        // If any of them are still playing
                        if (_registeredAudioPlayables[i] != null && _registeredAudioPlayables[i].IsPlaying)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        #region Audio Playables

        /// <summary>   Unregister all tickables. </summary>
        private void UnregisterAllTickables()
        {
            if (_registeredTickables == null)
            {
                _registeredTickables = new System.Collections.Generic.List<ITickable>();
            }

            // Walks backward because UnregisterTickable removes from this same list, and removals
            // must not shift entries that are still to be visited.
            for (int i = _registeredTickables.Count - 1; i >= 0; i--)
            {
                UnregisterTickable(_registeredTickables[i]);
            }

            // Guarantees an empty list even if a removal above did not match.
            _registeredTickables.Clear();
        }

        /// <summary>   Unregister all audio playables. </summary>
        public void UnregisterAllAudioPlayables()
        {
            if (_registeredAudioPlayables == null)
            {
                _registeredAudioPlayables = new System.Collections.Generic.List<AudioPlayable>();
            }

            LogFormat(3, "{0}.UnregisterAllAudioPlayables() BEFORE Count={1}.", GetType(), _registeredAudioPlayables.Count);

            // Walks backward so the loop stays in range if disposing an entry removes it from this
            // list.
            for (int i = _registeredAudioPlayables.Count - 1; i >= 0; i--)
            {
                // Make sure it isn't null before we Dispose it
                if (_registeredAudioPlayables[i] != null)
                {
                    _registeredAudioPlayables[i].Dispose();
                }
            }

            // Drops whatever is still listed after disposal, including null entries.
            if (_registeredAudioPlayables.Count > 0)
            {
                _registeredAudioPlayables.Clear();
            }

            // A null argument signals that the whole set changed. It fires even when the list was
            // already empty.
            OnRegisteredAudioPlayablesChanged.Invoke(null);
        }

        /// <summary>   Query if this object has registered audio playable in index. </summary>
        /// <param name="index">    Zero-based index of the audio playable. </param>
        /// <returns>   True if registered audio playable in index, false if not. </returns>
        public bool HasRegisteredAudioPlayable(int index)
        {
            // An index outside 0..Count-1 throws rather than returning false.
            return GetRegisteredAudioPlayable(index) != null;
        }

        /// <summary>   Query if this object has given registered audio playable. </summary>
        /// <param name="audioAsset">       The Audio Source to look for. </param>
        /// <param name="audioLocation">  The positional information of the <see cref="AudioPlayable"/>. </param>
        /// <returns>   True if registered audio playable, false if not. </returns>
        public bool HasRegisteredAudioPlayable(AudioAsset audioAsset, AudioLocation audioLocation, AudioSource audioSource)
        {
            Log.Audio.LogFormat(1, "{0}.HasRegisteredAudioPlayable(): {1}", audioAsset, GetRegisteredAudioPlayable(audioAsset, audioLocation, audioSource) != null);
            return GetRegisteredAudioPlayable(audioAsset, audioLocation, audioSource) != null;
        }

        /// <summary>   Gets a registered audio playable. </summary>
        /// <param name="index">    Zero-based index of the audio playable. </param>
        /// <returns>   The registered audio playable. </returns>
        public AudioPlayable GetRegisteredAudioPlayable(int index)
        {
            return _registeredAudioPlayables[index];
        }

        /// <summary>   Gets a registered audio playable. </summary>
        /// <param name="audioAsset">       The Audio Source to look for. </param>
        /// <param name="audioLocation">  The positional information of the <see cref="AudioPlayable"/>. </param>
        /// <returns>   The registered audio playable. </returns>
        public AudioPlayable GetRegisteredAudioPlayable(AudioAsset audioAsset, AudioLocation audioLocation, AudioSource audioSource)
        {
            if (_registeredAudioPlayables == null)
            {
                Log.Audio.LogFormat(3, "{0}.GetRegisteredAudioPlayable(). Failed. _registeredAudioPlayables:{1}", _registeredAudioPlayables);
                return null;
            }

            AudioPlayable retval = null;
            for (int i = 0; i < _registeredAudioPlayables.Count; i++)
            {
                // A match needs the same asset and location. With a null audioSource the first
                // such entry wins; otherwise its current source must also be that audioSource.
                if (_registeredAudioPlayables[i].AudioAsset == audioAsset && _registeredAudioPlayables[i].AudioLocation == audioLocation)
                {
                    if (audioSource == null)
                    {
                        retval = _registeredAudioPlayables[i];
                        break;
                    }
                    else if (_registeredAudioPlayables[i].HasAudioSourceCurrent && _registeredAudioPlayables[i].AudioSourceCurrent == audioSource)
                    {
                        retval = _registeredAudioPlayables[i];
                        break;
                    }
                }
            }
            return retval;
        }

        /// <summary>   Gets the registered audio location count. </summary>
        /// <value> The number of registered audio locations. </value>
        public int RegisteredAudioLocationCount
        {
            get
            {
                return _registeredAudioLocations.Count;
            }
        }

        /// <summary>   Registers an audio location. </summary>
        /// <param name="audioLocation">    The audio location. </param>
        public void RegisterAudioLocation(AudioLocation audioLocation)
        {
            // No duplicate check, so the same location can be added twice. UnregisterAudioLocation
            // removes one occurrence per call.
            _registeredAudioLocations.Add(audioLocation);
        }

        /// <summary>   Query if this object has registered audio location. </summary>
        /// <param name="audioLocation">    The audio location. </param>
        /// <returns>   True if registered audio location, false if not. </returns>
        public bool HasRegisteredAudioLocation(AudioLocation audioLocation)
        {
            return _registeredAudioLocations.Contains(audioLocation);
        }

        /// <summary>   Query if this object has registered audio location. </summary>
        /// <param name="index">    Zero-based index of the. </param>
        /// <returns>   True if registered audio location, false if not. </returns>
        public bool HasRegisteredAudioLocation(int index)
        {
            // Bounds-checked, so an out-of-range index returns false instead of throwing.
            return index >= 0 && _registeredAudioLocations.Count > index && _registeredAudioLocations[index] != null;
        }

        /// <summary>   Gets the registered audio location. </summary>
        /// <param name="index">    Zero-based index of the. </param>
        /// <returns>   The registered audio location. </returns>
        public AudioLocation GetRegisteredAudioLocation(int index)
        {
            // Unlike HasRegisteredAudioLocation, this throws for an index outside 0..Count-1.
            return _registeredAudioLocations[index];
        }

        /// <summary>   Unregisters the locations described by index. </summary>
        /// <param name="audioLocation">    The audio location. </param>
        public void UnregisterAudioLocation(AudioLocation audioLocation)
        {
            _registeredAudioLocations.Remove(audioLocation);
        }

        /// <summary>   Unregister all audio locations. </summary>
        private void UnregisterAllAudioLocations()
        {
            if (_registeredAudioLocations == null)
            {
                _registeredAudioLocations = new System.Collections.Generic.List<AudioLocation>();
            }

            LogFormat(9, "{0}.UnregisterAllAudioLocations() BEFORE Count={1}.", GetType(), _registeredAudioLocations.Count);

            if (_registeredAudioLocations.Count > 0)
            {
                _registeredAudioLocations.Clear();
            }
        }

        /// <summary>   Registers an audio playable. </summary>
        /// <param name="audioPlayable">    The audio playable. </param>
        public void RegisterAudioPlayable(AudioPlayable audioPlayable)
        {
            LogFormat(3, "{0}.RegisterAudioPlayable() AFTER Count={1}", GetType(), _registeredAudioPlayables.Count);

            // No duplicate check, so registering the same playable twice lists it twice.
            RegisteredAudioPlayablesSafe.Add(audioPlayable);

            // Listeners receive the added playable, not null.
            OnRegisteredAudioPlayablesChanged.Invoke(audioPlayable);
        }

        /// <summary>   Unregister an audio playable. </summary>
        /// <param name="audioPlayable">    The audio playable. </param>
        public void UnregisterAudioPlayable(AudioPlayable audioPlayable)
        {
            LogFormat(3, "{0}.UnregisterAudioPlayable() BEFORE Count={1} HasRegisteredAudioPlayable={2}", GetType(), _registeredAudioPlayables.Count, HasRegisteredAudioPlayable(audioPlayable.AudioAsset, audioPlayable.AudioLocation, audioPlayable.AudioSourceCurrent));

            // The lookup matches by asset, location and current source, while Remove takes out
            // this exact instance. The event fires only when the lookup matched.
            if (HasRegisteredAudioPlayable(audioPlayable.AudioAsset, audioPlayable.AudioLocation, audioPlayable.AudioSourceCurrent))
            {
                _registeredAudioPlayables.Remove(audioPlayable);
                OnRegisteredAudioPlayablesChanged.Invoke(audioPlayable);
            }
        }
        #endregion // Audio Playables

        #region Tickable

        /// <summary>   Registers the tickable. </summary>
        /// <param name="tickable">     The tickable. </param>
        public void RegisterTickable(ITickable tickable)
        {
            // While shutting down, registration is ignored entirely, both here and in the
            // scheduler.
            if (!IsShuttingDown)
            {
                // Make sure we don't send the event multiple times
                TickableScheduler.Instance.OnRegisteredTickablesChanged.RemoveListener(TickableScheduler_OnRegisteredTickablesChanged);
                TickableScheduler.Instance.OnRegisteredTickablesChanged.AddListener(TickableScheduler_OnRegisteredTickablesChanged);

                // Before Initialize the list is null, so the tickable goes to the scheduler but is
                // not tracked here. UnregisterAllTickables will then not reach it.
                if (_registeredTickables != null)
                {
                    _registeredTickables.Add(tickable);
                }

                TickableScheduler.Instance.RegisterTickable(tickable);
            }
        }

        /// <summary>   Unregister tickable. </summary>
        /// <param name="tickable">     The tickable. </param>
        public void UnregisterTickable(ITickable tickable)
        {
            if (_registeredTickables != null)
            {
                _registeredTickables.Remove(tickable);
            }

            // The scheduler is only touched when it exists and this manager is not shutting down.
            // The local list is updated either way.
            if (TickableScheduler.IsInstantiated() && !IsShuttingDown)
            {
                if (TickableScheduler.Instance.HasRegisteredTickable(tickable))
                {
                    TickableScheduler.Instance.UnregisterTickable(tickable);
                }
            }
        }

        /// <summary> Tickable scheduler on registered tickables changed. </summary>
        /// <param name="tickable"> The tickable. </param>
        private void TickableScheduler_OnRegisteredTickablesChanged(ITickable tickable)
        {
            // Forwards scheduler changes so listeners only need to subscribe to this manager.
            OnRegisteredTickablesChanged.Invoke(tickable);
        }
        #endregion // Tickable

        /// <summary>   Destroys an object safely. </summary>
        /// <param name="obj">  The object. </param>
        public static void DestroySafe(UnityEngine.Object obj)
        {
            Log.Audio.LogFormat(3, "AudioManager.DestroySafe() obj={0}", obj);
            // In play mode Destroy is deferred to the end of the frame. In edit mode Unity does
            // not allow deferred Destroy, so the object is removed immediately.
            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(obj);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }

        /// <summary>   Creates a game object safe. </summary>
        /// <param name="name"> The name. </param>
        /// <returns>   The new game object safe. </returns>
        public static GameObject CreateGameObjectSafe(string name)
        {
            Log.Audio.LogFormat(3, "AudioManager.CreateGameObjectSafe() name={0}", name);
            // The new object is created at the scene root. Callers parent it themselves.
            GameObject retval = new GameObject(name);

            return retval;
        }
    }
}
