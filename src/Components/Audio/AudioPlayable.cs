using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities.AssetValidation;
using NORLAFEN.Components.Utilities.Tickable;
using UnityEngine;
using UnityEngine.Audio;

namespace NORLAFEN.Components.Audio
{
    /// <summary>
    ///     Plays an <see cref="AudioAsset"/> at an <see cref="AudioLocation"/>: the base of AudioSample and AudioContainer.
    ///     Play() enters Played, then Playing. At the loop point it loops (Looped, then Playing again) or prefinishes
    ///     (PreFinished) and finishes (Finished) once its audio has ended. Stop() that honours the settings fades out
    ///     (Stopped) before it finishes. A sample's time drives its states; a container's follow its children.
    ///     It registers with the AudioManager, and as a tickable when it is ticked by the scheduler rather than by a container.
    /// </summary>
    public abstract class AudioPlayable : IAudioPlayable, ITickable
    {
        protected AudioMixerGroup _audioMixerGroupOverride;

        protected readonly AudioPlayableStateMachine _audioPlayableStateMachine = new AudioPlayableStateMachine();

        private readonly AudioAsset _audioAsset;
        private readonly AudioLocation _audioLocation;
        private readonly bool _isTickable;
        private bool _isDisposed;
        private bool _isMuted;
        private bool _isSolo;
        private float _timeSinceLastStopped;

        protected AudioPlayable(AudioAsset audioAsset, AudioLocation audioLocation, bool isTickable, AudioMixerGroup audioMixerGroup, PlayAudioSettings playAudioSettings)
        {
            _audioAsset = audioAsset;
            _audioLocation = audioLocation;
            _isTickable = isTickable;
            _audioMixerGroupOverride = audioMixerGroup;
            PlayAudioSettings = playAudioSettings;

            ((IAsset)_audioAsset).OnValidated.AddListener(Asset_OnValidated);
            AudioManager.Instance.RegisterAudioPlayable(this);
            if (isTickable)
            {
                AudioManager.Instance.RegisterTickable(this);
            }
        }

        #region Events
        public AudioPlayableEvent OnPlayed { get; } = new AudioPlayableEvent();
        public AudioPlayableEvent OnLooped { get; } = new AudioPlayableEvent();
        public AudioPlayableEvent OnPreFinished { get; } = new AudioPlayableEvent();
        public AudioPlayableEvent OnFinished { get; } = new AudioPlayableEvent();
        public AudioPlayableEvent OnStateChanged { get; } = new AudioPlayableEvent();
        public AudioPlayableEvent OnIsSoloChanged { get; } = new AudioPlayableEvent();
        #endregion // Events

        #region Properties
        public AudioAsset AudioAsset => _audioAsset;

        public AudioLocation AudioLocation => _audioLocation;

        public string AssetName => _audioAsset != null ? _audioAsset.name : string.Empty;

        public string Name => string.Format("{0} '{1}'", GetType().Name, AssetName);

        public float Volume { get; set; } = 1f;

        public float Pitch { get; set; } = 1f;

        public int LoopCount { get; set; }

        /// <summary>
        ///     When false, the audio is cut at the loop point instead of ringing out to its end.
        /// </summary>
        public bool WillBleedAudio { get; set; } = true;

        public PlayAudioSettings PlayAudioSettings { get; set; }

        public StopAudioSettings StopAudioSettings { get; set; }

        /// <summary>
        ///     The settings given to the last Play(settings), until it finishes.
        /// </summary>
        public PlayAudioSettings PlayAudioSettingsTemporary { get; private set; }

        public StopAudioSettings StopAudioSettingsTemporary { get; private set; }

        public bool HasPlayAudioSettingsTemporary => PlayAudioSettingsTemporary != null;

        public PlayAudioSettings PlayAudioSettingsActive => PlayAudioSettingsTemporary ?? PlayAudioSettings;

        public StopAudioSettings StopAudioSettingsActive => StopAudioSettingsTemporary ?? StopAudioSettings;

        public AudioMixerGroup AudioMixerGroupOverride => _audioMixerGroupOverride;

        public bool HasAudioMixerGroupOverride => _audioMixerGroupOverride != null;

        public abstract float TimeCurrent { get; }

        public virtual float TimeElapsed => TimeCurrent;

        public float TimeAtLastPause { get; private set; }

        public float TimeSinceLastStopped => _timeSinceLastStopped;

        public abstract AudioSource AudioSourceCurrent { get; }

        public bool HasAudioSourceCurrent => AudioSourceCurrent != null;

        public bool IsPlaying => _audioPlayableStateMachine.IsPlaying;

        public bool IsPrefinishing => _audioPlayableStateMachine.IsPrefinishing;

        public bool WasPrefinishingAtLastPause => _audioPlayableStateMachine.WasPrefinishingAtLastPause;

        public bool HasStopped => !IsPaused && _audioPlayableStateMachine.State == AudioPlayableState.Stopped;

        public bool HasFinished => _audioPlayableStateMachine.State == AudioPlayableState.Finished;

        public bool CanPlay => !IsPlaying || _audioAsset.IsInterruptible;

        public bool CanStop => _audioPlayableStateMachine.State != AudioPlayableState.None && !HasFinished;

        public bool CanPause => IsPlaying || IsPrefinishing;

        public bool CanUnpause => IsPaused;

        public bool IsTickable => _isTickable && !_isDisposed;

        public virtual bool IsEventPropagationEnabled { get; set; } = true;

        public virtual bool IsPaused
        {
            get => _audioPlayableStateMachine.IsPaused;
            set
            {
                if (value == IsPaused || (value && !CanPause))
                {
                    return;
                }

                if (value)
                {
                    TimeAtLastPause = TimeCurrent;
                    _audioPlayableStateMachine.Pause();
                }
                else
                {
                    _audioPlayableStateMachine.Unpause();
                }

                Invoke(OnStateChanged);
            }
        }

        public virtual bool IsMuted
        {
            get => _isMuted;
            set
            {
                _isMuted = value;
                if (HasAudioSourceCurrent)
                {
                    AudioSourceCurrent.mute = value;
                }
            }
        }

        public bool IsSolo
        {
            get => _isSolo;
            set
            {
                if (_isSolo != value)
                {
                    _isSolo = value;
                    Invoke(OnIsSoloChanged);
                }
            }
        }
        #endregion // Properties

        #region State Change-Initiators
        public virtual void Play()
        {
            if (!CanPlay)
            {
                Log.Audio.LogFormat(LogLevel.Debug, "{0}.Play() ignored: it is playing and not interruptible.", Name);
                return;
            }

            ChangeState(AudioPlayableState.Played);
            Playing();
        }

        public void Play(PlayAudioSettings playAudioSettings)
        {
            PlayAudioSettingsTemporary = playAudioSettings;
            Play();
        }

        public virtual void Stop()
        {
            Stop(true);
        }

        public void Stop(StopAudioSettings stopAudioSettings)
        {
            StopAudioSettingsTemporary = stopAudioSettings;
            Stop(true);
        }

        /// <summary>
        ///     Honouring the settings, it fades out over the release first; else it finishes at once.
        /// </summary>
        public virtual void Stop(bool willHonorSettings = true)
        {
            if (!CanStop)
            {
                return;
            }

            if (willHonorSettings)
            {
                _timeSinceLastStopped = 0f;
                ChangeState(AudioPlayableState.Stopped);
            }
            else
            {
                Finish();
            }
        }

        public virtual float Seek(float seconds)
        {
            SetTimeCurrent(seconds, true);
            return TimeCurrent;
        }

        public abstract void SetTimeCurrent(float timeCurrent, bool willSynchAudioSource);

        public abstract bool WillLoopAgain();
        #endregion // State Change-Initiators

        #region States
        protected void Playing()
        {
            ChangeState(AudioPlayableState.Playing);
            _audioPlayableStateMachine.DidJustUnpause = false;
        }

        /// <summary>
        ///     At the loop point: loop again, or prefinish.
        /// </summary>
        protected void LoopCheck()
        {
            if (WillLoopAgain())
            {
                LoopCount++;
                ChangeState(AudioPlayableState.Looped);
            }
            else
            {
                PreFinish();
            }
        }

        protected void PreFinish()
        {
            ChangeState(AudioPlayableState.PreFinished);
        }

        protected virtual void Finish()
        {
            if (!HasFinished)
            {
                ChangeState(AudioPlayableState.Finished);
            }
        }

        protected virtual void PlayedState_OnEntry()
        {
        }

        protected virtual void PlayingState_OnEntry()
        {
        }

        protected virtual void LoopedState_OnEntry()
        {
            Playing();
        }

        protected virtual void FinishedState_OnEntry()
        {
            PlayAudioSettingsTemporary = null;
            StopAudioSettingsTemporary = null;
        }

        private void ChangeState(AudioPlayableState state)
        {
            _audioPlayableStateMachine.State = state;
            switch (state)
            {
                case AudioPlayableState.Played:
                    PlayedState_OnEntry();
                    Invoke(OnPlayed);
                    break;
                case AudioPlayableState.Playing:
                    PlayingState_OnEntry();
                    break;
                case AudioPlayableState.Looped:
                    LoopedState_OnEntry();
                    Invoke(OnLooped);
                    break;
                case AudioPlayableState.PreFinished:
                    Invoke(OnPreFinished);
                    break;
                case AudioPlayableState.Finished:
                    FinishedState_OnEntry();
                    Invoke(OnFinished);
                    break;
            }

            Invoke(OnStateChanged);
        }

        private void Invoke(AudioPlayableEvent audioPlayableEvent)
        {
            if (IsEventPropagationEnabled)
            {
                audioPlayableEvent.Invoke(this);
            }
        }
        #endregion // States

        #region Volume and Pitch
        public virtual float VolumeCalculated()
        {
            return Volume;
        }

        public virtual float PitchCalculated()
        {
            return Pitch;
        }

        public abstract void RefreshVolume();

        public abstract void RefreshPitch();
        #endregion // Volume and Pitch

        #region Methods
        /// <summary>
        ///     Brings the AudioSources in line with the asset; isAssetChanged when the asset itself has changed.
        /// </summary>
        public virtual void Refresh(bool isAssetChanged)
        {
        }

        public virtual void Asset_OnValidated(IAsset asset)
        {
        }

        public virtual void OnTick(bool isApplicationFocused, bool isApplicationPaused, float deltaTime)
        {
            if (isApplicationPaused || IsPaused)
            {
                return;
            }

            _audioPlayableStateMachine.DidJustUnpause = false;
            if (HasStopped)
            {
                _timeSinceLastStopped += deltaTime;
            }

            if (this is AudioContainer audioContainer)
            {
                // The children move the container on; it ends once none of them sounds.
                if ((IsPrefinishing || HasStopped) && audioContainer.AudioPlayables.TrueForAll(a => !a.CanStop))
                {
                    Finish();
                }
            }
            else if (IsPlaying && TimeCurrent >= AudioAsset.LoopPoint)
            {
                LoopCheck();
            }
            else if (IsPrefinishing && (!WillBleedAudio || TimeCurrent >= AudioAsset.SettingsLoopPoint))
            {
                Finish();
            }
            else if (HasStopped && TimeSinceLastStopped >= StopAudioSettingsActive.Release.Value)
            {
                Finish();
            }
        }

        /// <summary>
        ///     Stops, unregisters from the AudioManager and its scheduler, and stops listening to the asset.
        /// </summary>
        public virtual void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;
            if (CanStop && HasAudioSourceCurrent)
            {
                Stop(false);
            }

            if (_isMuted)
            {
                IsMuted = false;
            }

            ((IAsset)_audioAsset).OnValidated.RemoveListener(Asset_OnValidated);
            if (AudioManager.IsInstantiated())
            {
                AudioManager.Instance.UnregisterTickable(this);
                AudioManager.Instance.UnregisterAudioPlayable(this);
            }
        }

        protected float GetTimeCurrentValid(float timeCurrent, float timeMax)
        {
            return Mathf.Min(timeCurrent, timeMax);
        }
        #endregion // Methods
    }
}
