/*
 * Holds a list of AudioPlayableTriggerObject entries and runs the ones matching an
 * ExecuteEventType. Setup happens in two stages. Awake checks that every entry has a Target and
 * initializes them all, recorded in _triggersInitialized; CheckIsInitialized later marks the
 * component ready and raises OnInitialized once. Since Unity calls OnEnable before Start,
 * OnInitialized normally fires from OnEnable, and a component that was disabled or inactive at
 * load runs the Awake stage on its first enable. OnDestroy disposes the entries only if they were
 * initialized.
 */
using JetBrains.Annotations;
using NORLAFEN.Components.Events;
using NORLAFEN.Components.Logging;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Components.Audio.Components
{
    /// <summary>
    /// A serializable UnityEvent subclass that carries the component itself as its argument.
    /// </summary>
    [Serializable]
    public class AudioPlayableTriggersEvent : UnityEvent<AudioPlayableMultiTrigger>
    {
    }

    [UsedImplicitly, HelpURL("https://wiki.example/display/TOOL/Audio+Component+-+NonCoder+User+Manual")]
    public class AudioPlayableMultiTrigger : MonoBehaviour
    {
        /// <summary>
        /// Set once OnInitialized has been raised; Reinitialize clears it so the event is raised
        /// again.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// True once every entry's Initialize has run; OnEnable and OnDestroy read it.
        /// </summary>
        private bool _triggersInitialized;

        [HideInInspector]
        public AudioPlayableTriggersEvent OnInitialized = new AudioPlayableTriggersEvent();

        [SerializeField, HideInInspector]
        private List<AudioPlayableTriggerObject> _audioPlayableTriggers = new List<AudioPlayableTriggerObject>();

        //----------------------------------------------

        #region Lifecycle Methods

        protected void Awake()
        {
            // A disabled or inactive component skips setup here. OnEnable calls Awake again later,
            // while this flag stays false.
            if (enabled == false)
            {
                return;
            }

            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            Log.Audio.LogFormat(LogType.Log, "AudioPlayableTrigger.Awake(), _audioPlayableTriggers.Count={0}", _audioPlayableTriggers.Count);

            // All targets are checked before any entry is initialized. One null Target throws an
            // ArgumentException naming its event type and leaves every entry uninitialized.
            foreach (AudioPlayableTriggerObject audioPlayableTrigger in _audioPlayableTriggers)
            {
                if (audioPlayableTrigger.Target == null)
                {
                    throw new ArgumentException("audioPlayableTrigger (" + audioPlayableTrigger.EventType.name + ").Target cannot be null.");
                }
            }

            foreach (AudioPlayableTriggerObject audioPlayableTrigger in _audioPlayableTriggers)
            {
                audioPlayableTrigger.Initialize();
            }

            _triggersInitialized = true;
        }

        protected void Start()
        {
            CheckIsInitialized();
        }

        protected void OnEnable()
        {
            if (_triggersInitialized == false)
            {
                Awake();
            }

            CheckIsInitialized();
        }

        protected void OnDestroy()
        {
            if (_triggersInitialized == false)
            {
                return;
            }

            foreach (AudioPlayableTriggerObject audioPlayableTrigger in _audioPlayableTriggers)
            {
                audioPlayableTrigger.Dispose();
            }
        }
        #endregion Lifecycle Methods

        //----------------------------------------------

        #region Animation Callbacks

        // Used by animation keyframe callbacks
        public void OnAnimationKeyframe()
        {
            // NOTE: Leave unity event in so that, in the inspector, and the DropDown lists up properly (Reflection)
        }

        // Used by animation clip event
        public void Animator_OnAnimationClipEvent()
        {
            // NOTE: Leave unity event in so that, in the inspector, and the DropDown lists up properly (Reflection)
        }
        #endregion Animation Callbacks

        //----------------------------------------------

        #region Initialization Methods

        protected bool CheckIsInitialized()
        {
            // Returns false while disabled. Otherwise it initializes if needed and reports the
            // result, which can still be false when the object is inactive.
            if (enabled == false)
            {
                return false;
            }

            if (_isInitialized == false)
            {
                Initialize();
            }

            return _isInitialized;
        }

        protected void Reinitialize()
        {
            _isInitialized = false;
            Initialize();
        }

        /// <summary>
        /// Raises OnInitialized at most once per flag reset, and only while the component is active
        /// and enabled.
        /// </summary>
        protected virtual void Initialize()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            if (_isInitialized == false)
            {
                _isInitialized = true;
                OnInitialized.Invoke(this);
            }
        }

        #endregion Initialization Methods

        //----------------------------------------------

        public bool IsInitialized => _isInitialized;

        [UsedImplicitly]
        public List<AudioPlayableTriggerObject> AudioPlayableTriggerList
        {
            // Returns the live list rather than a copy; AudioPlayableTrigger clears and refills
            // it, and the toggler reads it.
            get { return _audioPlayableTriggers; }
            protected set { _audioPlayableTriggers = value; }
        }

        //----------------------------------------------

        #region Execute Methods

        public void Execute(ExecuteEventType eventType)
        {
            // Does nothing while disabled or inactive. Every entry with an equal EventType
            // executes in list order, so entries sharing an event type all run.
            if ((!isActiveAndEnabled) || (!gameObject.activeInHierarchy))
            {
                return;
            }

            foreach (AudioPlayableTriggerObject audioPlayableTrigger in _audioPlayableTriggers)
            {
                if (audioPlayableTrigger.EventType == eventType)
                {
                    audioPlayableTrigger.Execute();
                }
            }
        }

        #endregion Execute Methods

        //----------------------------------------------

        #region ToString Methods

        public override string ToString()
        {
            var toStringObject = new ToStringObject(this);
            // Only the entry count is reported.
            toStringObject.AddMember("AudioPlayableTriggers.Count", _audioPlayableTriggers.Count);

            return toStringObject.ToString();
        }
        #endregion ToString Methods
    }
}
