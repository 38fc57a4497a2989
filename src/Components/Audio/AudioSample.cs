/*
 * Drives one AudioSource from an AudioSampleAsset while keeping its own playback clock in
 * _timeCurrent, apart from the source's position. The base state machine calls the state entry
 * hooks. PlayedState_OnEntry rewinds the clock to the asset Start minus any play delay and applies
 * the play settings; PlayingState_OnEntry hands the sample to the active play settings;
 * LoopedState_OnEntry rewinds again before the next pass. OnTick advances the clock while playing,
 * prefinishing or stopped, then pushes recomputed volume and pitch to the source. Envelopes shape
 * both values by elapsed time, and after a stop a linear release fade replaces the volume
 * envelope.
 */
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities.Exceptions;
using NORLAFEN.Components.Audio.Settings;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Data;
using UnityEngine;
using UnityEngine.Audio;
using NORLAFEN.Components.Audio.AudioAssetData;

namespace NORLAFEN.Components.Audio
{
    public class AudioSample : AudioPlayable
    {
    	#region Constructors
        public AudioSample(AudioSampleAsset audioAsset, AudioLocation audioLocation, AudioSource audioSource, bool isTickable, AudioMixerGroup audioMixerGroup, PlayAudioSettings playAudioSettings = null)
            : base(audioAsset, audioLocation, isTickable, audioMixerGroup, playAudioSettings)
        {
            _audioSource = audioSource;

            _audioMixerGroupOverride = audioMixerGroup;

            // Falls back to a clone of the asset's play and stop settings when the base
            // constructor left none set from the optional argument.
            if (PlayAudioSettings == null)
            {
                PlayAudioSettings = audioAsset.PlayAudioSettings.Clone();
            }

            if (StopAudioSettings == null)
            {
                StopAudioSettings = audioAsset.StopAudioSettings.Clone();
            }
        }
        #endregion // Constructors

        #region Properties and Fields
        private AudioSource _audioSource;
        private AudioMixerGroup _audioMixerGroup;

        /// <summary>
        /// Playback position in seconds as tracked by this object. It can be negative while a delay
        /// before play or loop runs; SetTimeCurrent then holds the AudioSource at 0.
        /// </summary>
        private float _timeCurrent;
		#endregion // Properties and Fields

        #region Properties
        public AudioSampleAsset AudioSampleAsset
        {
            get
            {
                return AudioAsset as AudioSampleAsset;
            }
        }

        public AudioSource AudioSource
        {
            get
            {
                return _audioSource;
            }
            protected set
            {
                _audioSource = value;
            }
        }

        public AudioMixerGroup AudioMixerGroup
        {
            get
            {
                return _audioMixerGroup;
            }
            set
            {
                _audioMixerGroup = value;
            }
        }

        public override AudioSource AudioSourceCurrent
        {
            get
            {
                return _audioSource;
            }
        }

        public override float TimeCurrent
        {
            get
            {
                return _timeCurrent;
            }
        }

        /// <summary>
        /// True only when the source exists, its GameObject is active in the hierarchy, the
        /// component is enabled, and AudioLocation.enabled equals the local true flag, so a
        /// disabled location also makes the source invalid.
        /// </summary>
        public bool AudioSourceValid
        {
            get
            {
                bool activeInHierarchyAudioSource = true;
                return AudioSource != null && AudioSource.gameObject.activeInHierarchy && AudioSource.enabled && AudioLocation.enabled == activeInHierarchyAudioSource;
            }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Clamps the clock with GetTimeCurrentValid. While prefinishing, the limit is
        /// SettingsLoopPoint, which includes the loop delay, so the clock can run through that
        /// delay; otherwise the limit is LoopPoint. The clamped value is copied to the AudioSource
        /// only when willSynchAudioSource is true and a source exists.
        /// </summary>
        public override void SetTimeCurrent(float nextTimeCurrent, bool willSynchAudioSource)
        {
            if (IsPrefinishing)
            {
                _timeCurrent = GetTimeCurrentValid(nextTimeCurrent, AudioAsset.SettingsLoopPoint);
            }
            else
            {
                _timeCurrent = GetTimeCurrentValid(nextTimeCurrent, AudioAsset.LoopPoint);
            }


            if (willSynchAudioSource && HasAudioSourceCurrent)
            {
                if (TimeCurrent <= AudioAsset.DurationPitched)
                {
                    // A non-negative time is written, kept inside the clip. A negative time also
                    // ends up writing 0 in both branches, because Mathf.Max floors it and the else
                    // branch sets 0.
                    if (TimeCurrent >= 0 || false == AreCloseEnough(AudioSourceCurrent.time, TimeCurrent, 0.2f))
                    {
                        // Keeps the source 0.01s short of the clip end. For example, with a 4s
                        // clip at pitch 0.5, DurationPitched is 8; a TimeCurrent of 5 passes the
                        // outer check and is written as 3.99.
                        if (TimeCurrent <= AudioSourceCurrent.clip.length - 0.01f)
                        {
                            AudioSourceCurrent.time = Mathf.Max(TimeCurrent, 0);
                        }
                        else
                        {
                            AudioSourceCurrent.time = Mathf.Max(AudioSourceCurrent.clip.length - 0.01f, 0);
                        }
                    }
                    else
                    {
                        AudioSourceCurrent.time = 0;
                    }
                }
                else if (HasAudioSourceCurrent && AudioSampleAsset.HasAudioClip)
                {
                    // Past DurationPitched, the source position is left untouched and only a
                    // warning is logged.
                    Log.Audio.LogWarningFormat("TimeCurrent={0} is > than DurationPitched={1}. Should I force stop the AudioSource here?", TimeCurrent, AudioAsset.DurationPitched);
                }
            }
        }

        /// <summary>
        /// Measured from the asset Start, so it is negative during a delay. For example, with Start
        /// 0.5 and a play delay of 0.2, the clock starts at 0.3 and elapsed time starts at -0.2.
        /// </summary>
        public override float TimeElapsed
        {
            get
            {
                if (AudioSampleAsset != null)
                {
                    return TimeCurrent - AudioSampleAsset.Start;
                }
                else
                {
                    return 0;
                }
            }
        }

        public override bool IsPaused
        {
            get
            {
                return base.IsPaused;
            }
            // Pausing stops the AudioSource outright. Resuming only restarts when the state
            // machine recorded that it was playing at the last pause: it restores the clock to
            // TimeAtLastPause, synced to the source, before calling Playing().
            set
            {
                base.IsPaused = value;

                if (base.IsPaused && HasAudioSourceCurrent)
                {
                    AudioSourceCurrent.Stop();
                }
                else if (_audioPlayableStateMachine.WasPlayingAtLastPause)
                {
                    SetTimeCurrent(TimeAtLastPause, true);
                    Playing();
                }
            }
        }

        public override void Refresh(bool isAssetChanged)
        {
            base.Refresh(isAssetChanged);

            // An asset change resets the loop count and re-clones the settings. Other refreshes
            // keep the runtime settings.
            if (isAssetChanged)
            {
                LoopCount = 0;

            }

            if (AudioSampleAsset!= null)
            {
                if (HasAudioSourceCurrent)
                {
                    AudioSourceCurrent.clip = AudioSampleAsset.AudioClip;
                    // AudioSource looping stays off; repeats come from WillLoopAgain and
                    // LoopedState_OnEntry instead.
                    AudioSourceCurrent.loop = false;

                    if (isAssetChanged)
                    {
                        PlayAudioSettings = AudioSampleAsset.PlayAudioSettings.Clone();
                        StopAudioSettings = AudioSampleAsset.StopAudioSettings.Clone();
                    }

                    //Should only update AudioSource if TimeCurrent is <= LoopPoint
                    if (TimeCurrent <= AudioAsset.LoopPoint)
                    {
                        RefreshVolume();
                        RefreshPitch();
                    }

                    if (AudioMixerGroup != null)
                    {
                        // Routes the source through its wrapper, which refuses the change and logs
                        // an error when its mixer group is locked.
                        AudioLocation.GetAudioSourceWrapper(AudioSource).AudioMixerGroup = AudioMixerGroup;
                    }
                }
            }
            else
            {
                Log.Audio.LogWarningFormat("{0}.Refresh() failed for {1}. Ok for now.", GetType(), typeof(AudioSampleAsset));
            }
        }

        public override void RefreshVolume()
        {
            if (HasAudioSourceCurrent)
            {
                //Set the AudioSource volume when the values are different
                float volumeCalculated = VolumeCalculated();

                // The approximate comparison skips writes when the value has not meaningfully
                // changed.
                if (!Mathf.Approximately(AudioSourceCurrent.volume, volumeCalculated))
                {
                    AudioSourceCurrent.volume = volumeCalculated;
                }
            }
        }

        public override void RefreshPitch()
        {
            if (HasAudioSourceCurrent)
            {
                //Set the AudioSource pitch when the values are different
                float pitchCalculated = PitchCalculated();

                if (!Mathf.Approximately(AudioSourceCurrent.pitch, pitchCalculated))
                {
                    AudioSourceCurrent.pitch = pitchCalculated;
                }
            }
        }

        /// <summary>
        /// Returns -1 without an asset.
        /// </summary>
        public override float VolumeCalculated()
        {
            if (AudioSampleAsset != null)
            {
                // After a stop, volume fades linearly over the release time. For example, with a
                // Release of 2s and 0.5s since the stop, the factor is 1 - 0.25 = 0.75.
                if (HasStopped)
                {
                    return Volume * AudioSampleAsset.PlayAudioSettings.Volume * (1 - (TimeSinceLastStopped / StopAudioSettingsActive.Release.Value));
                }
                else
                {
                    return Volume * AudioSampleAsset.PlayAudioSettings.Volume * GetEnvelopeValue(AudioSampleAsset.Envelopes.Volume, TimeElapsed, AudioSampleAsset.Envelopes.IsEnabled);
                }
            }
            else
            {
                return -1;
            }
        }

        public override float PitchCalculated()
        {
            if (AudioSampleAsset != null)
            {
                // Floored at 0.1. For example, Pitch 1 times an asset pitch of 0.5 times an
                // envelope value of 0.1 gives 0.05, which becomes 0.1.
                return Mathf.Max(0.1f, Pitch * AudioSampleAsset.PlayAudioSettings.Pitch * GetEnvelopeValue(AudioSampleAsset.Envelopes.Pitch, TimeElapsed, AudioSampleAsset.Envelopes.IsEnabled));
            }
            else
            {
                return -1;
            }
        }

        public override void Play()
        {
            // Each new play starts the loop count from zero before the base state machine runs.
            LoopCount = 0;

            base.Play();
        }

        protected override void PlayedState_OnEntry()
        {
            base.PlayedState_OnEntry();

            //? apply a negative delay before playing to account for the fact that the AudioSource.time can only start at 0
            float beforePlayDelayValue = 0;
            if (AudioSampleAsset.PlayAudioSettings.DelayBeforePlay.IsEnabled)
            {
                beforePlayDelayValue = AudioSampleAsset.PlayAudioSettings.DelayBeforePlay.Value;
            }

            // For example, with Start 0.5 and a delay of 1, the clock is set to -0.5 and the
            // source to 0; the sound begins once ticks bring the clock back up to 0.
            SetTimeCurrent(AudioSampleAsset.Start - beforePlayDelayValue, true);

            if (AudioSampleAsset != null)
            {
                if (HasPlayAudioSettingsTemporary)
                {
                    // Apply takes a ref parameter, and C# cannot pass this by ref in a class, so a
                    // local variable holds the reference.
                    AudioSample tempAudioSample = this;
                    PlayAudioSettingsTemporary.Apply(ref tempAudioSample);
                }
                else
                {
                    AudioSample tempAudioSample = this;
                    PlayAudioSettings.Apply(ref tempAudioSample);
                }
            }
            else
            {
                Log.Audio.LogWarningFormat("{0}.PlayedState_OnEntry() FAILED clip={1}", GetType(), AudioSourceCurrent.clip.name);
            }
        }

        protected override void PlayingState_OnEntry()
        {
            base.PlayingState_OnEntry();

            if (AudioSampleAsset != null && AudioSampleAsset.HasAudioClip)
            {
                AudioSample tempAudioSample = this;
                // Hands playback to the active play settings along with the current LoopCount.
                PlayAudioSettingsActive.Play(tempAudioSample, LoopCount);

                Log.Audio.LogFormat(LogLevel.Trace, "{0}.Play() AudioMixerGroup='{1}' AudioSourceName='{2}'", this, AudioLocation.GetAudioSourceWrapper(AudioSource).AudioMixerGroup, AudioSource.name);
            }
            else
            {
                string audioClip = string.Empty;
                if (HasAudioSourceCurrent && AudioSourceCurrent.clip != null)
                {
                    audioClip = AudioSourceCurrent.clip.name;
                }
                Log.Audio.LogWarningFormat("{0}.Play() FAILED clip={1}", GetType(), audioClip);
            }
        }

        /// <summary>
        /// Temporary play settings take precedence over the asset's. A Loop value of -1 loops
        /// forever. Otherwise it loops while LoopCount &lt; Value; for example, Value 2 gives true
        /// at LoopCount 0 and 1 and false at 2.
        /// </summary>
        public override bool WillLoopAgain()
        {
            bool results = false;

            NumericIntToggle loop;
            if (HasPlayAudioSettingsTemporary)
            {
                loop = PlayAudioSettingsTemporary.Loop;
            }
            else
            {
                loop = AudioSampleAsset.PlayAudioSettings.Loop;
            }

            if (loop.IsEnabled)
            {
                if (loop.Value == -1)
                {
                    results = true;
                }
                else if (LoopCount < loop.Value)
                {
                    results = true;
                }
            }

            return results;
        }

        protected override void LoopedState_OnEntry()
        {
            //? apply a negative delay before playing to account for the fact that the AudioSource.time can only start at 0
            float beforeLoopDelayValue = 0;
            // Rewinds to Start minus the loop delay, which can make the clock negative in the same
            // way as the play delay.
            if (AudioSampleAsset.PlayAudioSettings.DelayBeforeLoop.IsEnabled)
            {
                beforeLoopDelayValue = AudioSampleAsset.PlayAudioSettings.DelayBeforeLoop.Value;
            }

            SetTimeCurrent(AudioSampleAsset.Start - beforeLoopDelayValue, true);

            Playing();
        }

        /// <summary>
        /// When honoring settings, the active stop settings take over. Otherwise the AudioSource is
        /// stopped immediately.
        /// </summary>
        public override void Stop(bool willHonorSettings = true)
        {
            //#PATTERN to set the internal state machine
            base.Stop(willHonorSettings);

            //Do my logic to get into specific stop states
            if (willHonorSettings)
            {
                if (AudioSampleAsset != null)
                {
                    StopAudioSettingsActive.Stop(this);
                }
                else
                {
                    Log.Audio.LogErrorFormat("{0}.Stop() FAILED. AudioSampleAsset={1}", GetType(), AudioSampleAsset);
                }
            }
            else if (HasAudioSourceCurrent)
            {
                AudioSourceCurrent.Stop();
                Log.Audio.LogFormat(LogLevel.Trace, "{0}.Stop() and AudioSource={1}", GetType(), AudioSource.gameObject);
            }
            else
            {
                Log.Audio.LogErrorFormat(LogLevel.Trace, "{0}.Stop() FAILED. AudioSource={1}", GetType(), AudioSource);
            }
        }

        /// <summary>
        /// Does not sync, so the source keeps playing on its own and only the clock moves; the
        /// loop-point clamp still applies.
        /// </summary>
        public void AdvanceTimeCurrent(float deltaTime)
        {
            SetTimeCurrent(TimeCurrent + deltaTime, false);
        }

        public override void OnTick(bool isApplicationFocused, bool isApplicationPaused, float deltaTime)
        {
            // Advances while stopped too, so the release fade in VolumeCalculated keeps being
            // pushed to the source. Base OnTick runs afterwards and sees the updated clock.
            if (!isApplicationPaused)
            {
                if (IsPlaying || IsPrefinishing || HasStopped)
                {
                    AdvanceTimeCurrent(deltaTime);
                    RefreshVolume();
                    RefreshPitch();
                }
            }

            base.OnTick(isApplicationFocused, isApplicationPaused, deltaTime);
        }

        protected override void FinishedState_OnEntry()
        {
            // Makes sure the source is silent before the base finishes the state.
            if (AudioSourceCurrent.isPlaying)
            {
                AudioSourceCurrent.Stop();
            }

            base.FinishedState_OnEntry();
        }

        public override void Dispose()
        {
            base.Dispose();

            // Hands this sample back to its AudioLocation after the base cleanup.
            AudioLocation.DisposeAudioSample(this);
        }

        public int GetAudioSourceIndex()
        {
            return AudioLocation.GetAudioSourceIndex(AudioSource);
        }

        public override string ToString()
        {
            ToStringObject results = new ToStringObject(this, true);
            results.AddMember("AudioAsset", AudioAsset.name);

            if (AudioSource != null)
            {
                results.AddMember("ID", AudioSource.GetInstanceID());
            }
            else
            {
                results.AddMember("ID", null);
            }

            return results.ToString();
        }

        /// <summary>
        /// Treats validation as an asset change, so the loop count resets and the settings are
        /// re-cloned from the edited asset.
        /// </summary>
        public override void Asset_OnValidated(Utilities.AssetValidation.IAsset asset)
        {
            base.Asset_OnValidated(asset);

            Refresh(true);
        }
        #endregion // Methods

        #region Utility
        private bool AreCloseEnough(float a, float b, float tolerance)
        {
            // Strict comparison: a difference exactly equal to the tolerance counts as not close.
            return Mathf.Abs(a - b) < tolerance;
        }

        /// <summary>
        /// With envelopes disabled, returns MaxValue, which the asset keeps equal to its play
        /// volume or pitch. Attack rises from Min to Max, Hold stays at Max, and Decay falls back.
        /// For example, with Min 0 and Max 1, 50% of attack gives 0.5 and 25% of decay gives 0.75.
        /// </summary>
        private float GetEnvelopeValue(Envelope envelope, float timeSinceStart, bool isEnabledEnvelopes)
        {
            if (!isEnabledEnvelopes)
            {
                return envelope.MaxValue;
            }

            float result;
            EnvelopState envelopState = envelope.GetState(timeSinceStart);
            float valueRange = envelope.MaxValue - envelope.MinValue;
            switch (envelopState)
            {
                case EnvelopState.Attack:
                    {
                        result = envelope.MinValue + (envelope.GetStatePercentage(timeSinceStart) * valueRange);
                    }
                    break;
                case EnvelopState.Hold:
                    {
                        result = envelope.MinValue + valueRange;
                    }
                    break;
                case EnvelopState.Decay:
                    {
                        result = envelope.MinValue + ((1 - envelope.GetStatePercentage(timeSinceStart)) * valueRange);
                    }
                    break;
                default:
                    {
                        // Assigned so result is definitely assigned before the throw helper runs.
                        result = -1;
                        SwitchDefaultException.Throw(envelopState);
                    }
                    break;
            }

            return result;
        }
        #endregion // Utility
    }
}
