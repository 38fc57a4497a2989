using System.Collections.Generic;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities.Data;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Audio;

namespace NORLAFEN.Components.Audio
{
    /// <summary>
    ///     Used to play multiple songs either simultaneously or back to back using multiple AudioSources
    ///     either on the same or different AudioLocations.
    /// </summary>
    public abstract class AudioContainer : AudioPlayable
    {
        /// <summary>
        /// Builds one child AudioPlayable per usable entry of the container asset and re-raises
        /// each child's events through the OnChild events.
        /// </summary>
        protected AudioContainer(AudioAsset audioAsset, AudioLocation audioLocation, bool isTickable, AudioMixerGroup audioMixerGroup, PlayAudioSettings playAudioSettings)
            : base(audioAsset, audioLocation, isTickable, audioMixerGroup, playAudioSettings)
        {
            // The list and the four events must exist before Refresh(true), which reads
            // AudioPlayables and subscribes to child events that forward into these events.
            _audioPlayables = new List<AudioPlayable>();
            OnChildPlayed = new AudioPlayableEvent();
            OnChildLooped = new AudioPlayableEvent();
            OnChildPreFinished = new AudioPlayableEvent();
            OnChildFinished = new AudioPlayableEvent();
            Refresh(true);
            // Set after the children are made, so that they keep their assets' settings; looping reads its delay.
            PlayAudioSettings = PlayAudioSettings ?? new PlayAudioSettings();
        }

        private List<AudioPlayable> _audioPlayables;

        /// <summary>
        ///     Invoked when a child plays.
        /// </summary>
        public AudioPlayableEvent OnChildPlayed;

        /// <summary>
        ///     Invoked when a child iterates a loop.
        /// </summary>
        public AudioPlayableEvent OnChildLooped;

        /// <summary>
        ///     Invoked when a child prefinishes.
        /// </summary>
        public AudioPlayableEvent OnChildPreFinished;

        /// <summary>
        ///     Invoked when a child finishes.
        /// </summary>
        public AudioPlayableEvent OnChildFinished;

        /// <summary>
        /// Null when AudioAsset is not an AudioContainerAsset; WillLoopAgain and Refresh
        /// dereference it without a check.
        /// </summary>
        public AudioContainerAsset AudioContainerAsset => AudioAsset as AudioContainerAsset;

        /// <summary>
        ///     Children AudioPlayables.
        /// </summary>
        public List<AudioPlayable> AudioPlayables => _audioPlayables;

        /// <summary>
        ///     The AudioPlayables that are either prefinishing or are paused from a prefinishing state.
        /// </summary>
        protected virtual List<AudioPlayable> AudioPlayablesActive
        {
            get
            {
                // A new list is built on every read, so callers get a snapshot that later changes
                // to children do not affect.
                var audioPlayablesActive = new List<AudioPlayable>();

                for (var i = 0; i < AudioPlayables.Count; i++)
                {
                    // && binds tighter than ||, so this reads IsPrefinishing || (IsPaused &&
                    // WasPrefinishingAtLastPause).
                    if (AudioPlayables[i].IsPrefinishing || AudioPlayables[i].IsPaused && AudioPlayables[i].WasPrefinishingAtLastPause)
                    {
                        audioPlayablesActive.Add(AudioPlayables[i]);
                    }
                }

                return audioPlayablesActive;
            }
        }

        public override bool IsEventPropagationEnabled
        {
            get => base.IsEventPropagationEnabled;
            set
            {
                base.IsEventPropagationEnabled = value;
                for (int i = 0; i < AudioPlayables.Count; i++)
                {
                    // Children get the value read back from base, not the raw argument, so they
                    // always match what the container stored.
                    AudioPlayables[i].IsEventPropagationEnabled = base.IsEventPropagationEnabled;
                }
            }
        }

        public override bool IsMuted
        {
            get => base.IsMuted;
            set
            {
                base.IsMuted = value;
                for (var i = 0; i < AudioPlayables.Count; i++)
                {
                    // Children get the value read back from base, so the whole tree stays muted or
                    // unmuted together.
                    AudioPlayables[i].IsMuted = base.IsMuted;
                }
            }
        }

        /// <summary>
        /// Reports the container's own clock rather than any child's.
        /// </summary>
        public override float TimeElapsed => TimeCurrent;

        /// <summary>
        ///     Will play more than once?
        /// </summary>
        /// <returns>Will loop again true/false?</returns>
        public override bool WillLoopAgain()
        {
            var isLoopAgain = false;

            // Temporary play settings take precedence over the asset's loop setting.
            var loop = HasPlayAudioSettingsTemporary ? PlayAudioSettingsTemporary.Loop : AudioContainerAsset.Loop;

            if (loop.IsEnabled)
            {
                // -1 means infinite, which is the asset's default when loop is enabled.
                if (loop.Value == -1)
                {
                    isLoopAgain = true;
                    return isLoopAgain;
                }

                // With Loop.Value = 2, this is true while LoopCount is 0 or 1, so there are two
                // further loops. An enabled value of 0 never loops, and a disabled loop always
                // returns false.
                if (LoopCount < loop.Value)
                {
                    isLoopAgain = true;
                }
            }

            return isLoopAgain;
        }

        /// <summary>
        ///     Update this AudioEvent with the Unity Frame.
        /// </summary>
        /// <param name="isApplicationFocused">Is the application focused?</param>
        /// <param name="isApplicationPaused">Is the application paused?</param>
        /// <param name="deltaTime">Time.deltaTime</param>
        public override void OnTick(bool isApplicationFocused, bool isApplicationPaused, float deltaTime)
        {
            // Children tick first, so the container's volume and pitch refresh below sees their
            // updated state. Going backwards keeps indices valid if a tick removes a child.
            for (var i = AudioPlayables.Count - 1; i >= 0; i--)
            {
                AudioPlayables[i].OnTick(isApplicationFocused, isApplicationPaused, deltaTime);
            }

            // While the application is paused, volume and pitch are not pushed to the children's
            // AudioSources.
            if (!isApplicationPaused)
            {
                if (IsPlaying)
                {
                    // While playing, volume and pitch are pushed only up to the asset's LoopPoint.
                    if (TimeCurrent <= AudioAsset.LoopPoint)
                    {
                        RefreshVolume();
                        RefreshPitch();
                    }
                }
                else if (IsPrefinishing)
                {
                    RefreshVolume();
                    RefreshPitch();
                }
            }

            // The container's own state update runs last, after every child has ticked.
            base.OnTick(isApplicationFocused, isApplicationPaused, deltaTime);
        }

        /// <summary>
        ///     Refresh the volume of this AudioPlayable and its children based on its current state.
        /// </summary>
        public override void RefreshVolume()
        {
            for (var i = 0; i < AudioPlayables.Count; i++)
            {
                // Children without a current AudioSource are skipped, for example when the
                // location had none available for them.
                if (AudioPlayables[i] != null && AudioPlayables[i].HasAudioSourceCurrent)
                {
                    // The child's own volume scaled by the container's volume. For example, 0.8 ×
                    // 0.5 gives 0.4.
                    var targetVolume = AudioPlayables[i].VolumeCalculated() * Volume;

                    // The source is written only when the value actually changes, which avoids an
                    // AudioSource write on every frame.
                    if (Mathf.Approximately(AudioPlayables[i].AudioSourceCurrent.volume, targetVolume) == false)
                    {
                        AudioPlayables[i].AudioSourceCurrent.volume = targetVolume;
                    }
                }
            }
        }

        /// <summary>
        ///     Refresh the pitch of this AudioPlayable and its children based on its current state.
        /// </summary>
        public override void RefreshPitch()
        {
            for (var i = 0; i < AudioPlayables.Count; i++)
            {
                if (AudioPlayables[i] != null && AudioPlayables[i].HasAudioSourceCurrent)
                {
                    // The child's own pitch scaled by the container's pitch. For example, 1.2 ×
                    // 0.5 gives 0.6.
                    var targetPitch = AudioPlayables[i].PitchCalculated() * Pitch;

                    if (Mathf.Approximately(AudioPlayables[i].AudioSourceCurrent.pitch, targetPitch) == false)
                    {
                        AudioPlayables[i].AudioSourceCurrent.pitch = targetPitch;
                    }
                }
            }
        }

        /// <summary>
        ///     Callback for when a child changes IsSolo.
        /// </summary>
        /// <param name="audioPlayable">Child that changed IsSolo</param>
        protected virtual void AudioPlayable_OnIsSoloChanged(AudioPlayable audioPlayable)
        {
        }

        /// <summary>
        ///     Called after the constructor in most cases.  Also invoked by Unity when the data is changed in the Inspector.
        /// </summary>
        public override void Refresh(bool isAssetChanged)
        {
            Log.Audio.LogFormat(1, "{0}.Refresh() isAssetChanged={1}", this, isAssetChanged);

            // When isAssetChanged is false, only the base refresh runs and the children are left
            // as they are.
            base.Refresh(isAssetChanged);

            if (isAssetChanged)
            {
                // Destroy other AudioPlayables if this container already has other assets elsewhere. i.e. children of children.
                if (AudioPlayables.Count > 0)
                {
                    // Listeners are removed before Dispose, so a child being torn down cannot call
                    // back into this container.
                    for (int i = AudioPlayables.Count - 1; i >= 0; i--)
                    {
                        if (AudioPlayables[i] != null)
                        {
                            AudioPlayables[i].OnPlayed.RemoveListener(AudioPlayableChild_OnPlayed);
                            AudioPlayables[i].OnLooped.RemoveListener(AudioPlayableChild_OnLooped);
                            AudioPlayables[i].OnFinished.RemoveListener(AudioPlayableChild_OnFinished);
                            AudioPlayables[i].OnPreFinished.RemoveListener(AudioPlayableChild_OnPreFinished);
                            AudioPlayables[i].OnIsSoloChanged.RemoveListener(AudioPlayable_OnIsSoloChanged);
                            AudioPlayables[i].Dispose();
                        }
                    }

                    AudioPlayables.Clear();
                }

                // An empty entry list is allowed; the container then has no children.
                if (AudioContainerAsset.AudioAssetEntries.Count == 0)
                {
                    Log.Audio.LogFormat("{0} has AudioAssetEntries.Count:{1}. That is legal. Just an FYI.", this, AudioContainerAsset.AudioAssetEntries.Count);
                }

                var audioAssetEntries = AudioContainerAsset.AudioAssetEntries;
                for (var i = 0; i < audioAssetEntries.Count; i++)
                {
                    // Checked for each entry. Once the location runs out of sources, each
                    // remaining entry logs an error and gets no child, so AudioPlayables can end
                    // up shorter than AudioAssetEntries.
                    if (AudioLocation.HasAvailableAudioSource)
                    {
                        // Null entries, or entries without an asset, are skipped without creating
                        // a child.
                        if (audioAssetEntries[i] != null && audioAssetEntries[i].AudioAsset != null)
                        {
                            AudioMixerGroup audioMixerGroup;

                            // A container-level mixer group override replaces the group set on
                            // each entry.
                            if (HasAudioMixerGroupOverride)
                            {
                                audioMixerGroup = AudioMixerGroupOverride;
                            }

                            //if it has it's own audio assignmentGroup, use that
                            else
                            {
                                audioMixerGroup = audioAssetEntries[i].AudioMixerGroup;
                            }

                            // Children receive this container's PlayAudioSettings. During
                            // construction that is still the value passed to the constructor,
                            // which may be null.
                            AudioPlayable audioPlayable = AudioPlayableFactory.CreateNewAudioPlayable(
                                audioAssetEntries[i].AudioAsset,
                                AudioLocation,
                                null,
                                false,
                                audioMixerGroup,
                                PlayAudioSettings);

                            // An entry's bleed flag is honoured only when the container asset
                            // supports bleeding; otherwise it is forced off.
                            if (AudioAsset.IsSupportedWillBleedAudio)
                            {
                                audioPlayable.WillBleedAudio = audioAssetEntries[i].WillBleedAudio;
                            }
                            else
                            {
                                audioPlayable.WillBleedAudio = false;
                            }

                            // Removing before adding guarantees each handler is registered exactly
                            // once on this child.
                            audioPlayable.OnPlayed.RemoveListener(AudioPlayableChild_OnPlayed);
                            audioPlayable.OnLooped.RemoveListener(AudioPlayableChild_OnLooped);
                            audioPlayable.OnFinished.RemoveListener(AudioPlayableChild_OnFinished);
                            audioPlayable.OnPreFinished.RemoveListener(AudioPlayableChild_OnPreFinished);
                            audioPlayable.OnIsSoloChanged.RemoveListener(AudioPlayable_OnIsSoloChanged);

                            audioPlayable.OnPlayed.AddListener(AudioPlayableChild_OnPlayed);
                            audioPlayable.OnLooped.AddListener(AudioPlayableChild_OnLooped);
                            audioPlayable.OnFinished.AddListener(AudioPlayableChild_OnFinished);
                            audioPlayable.OnPreFinished.AddListener(AudioPlayableChild_OnPreFinished);
                            audioPlayable.OnIsSoloChanged.AddListener(AudioPlayable_OnIsSoloChanged);

                            AudioPlayables.Add(audioPlayable);
                        }
                    }
                    else
                    {
                        Log.Audio.LogErrorFormat("AudioLocation={0} has no AvailableAudioSource. Raise # from MaxCount ({1}) in inspector?", AudioLocation.Name, AudioLocation.AudioLocationConfig.MaxConcurrentAudio);
                    }
                }

                if (AudioLocation != null)
                {
                    AudioLocation.Refresh(false);
                }
            }
        }

        /// <summary>
        ///     Play the audio from the beginning.
        /// </summary>
        public override void Play()
        {
            // LoopCount is reset before base.Play(), so WillLoopAgain counts loops from zero for
            // this run.
            LoopCount = 0;

            base.Play();

            Log.Audio.LogFormat(1, "{0}.Play() AudioPlayables.count={1} ", GetType(), AudioPlayables.Count);
        }

        /// <summary>
        ///     Overriden to handle AudioContainer specific.
        /// </summary>
        protected override void LoopedState_OnEntry()
        {
            // The delay comes from PlayAudioSettings, not the temporary settings. The constructor
            // makes sure PlayAudioSettings is not null here.
            float delay = 0f;

            if (PlayAudioSettings.DelayBeforeLoop.IsEnabled)
            {
                delay = PlayAudioSettings.DelayBeforeLoop.Value;
            }

            // The clock is set to minus the delay, so the container counts up to zero before the
            // loop audibly restarts. For example, a 1.5 s delay sets TimeCurrent to -1.5.
            SetTimeCurrent(-delay, true);

            Playing();
        }

        /// <summary>
        ///     Callback for when this AudioPlayable should stop using its AudioAssetData and AudioEmitter.
        /// </summary>
        public override void Dispose()
        {
            // The container tears itself down first, then unhooks and disposes every child.
            base.Dispose();

            for (int i = AudioPlayables.Count - 1; i >= 0; i--)
            {
                AudioPlayables[i].OnPlayed.RemoveListener(AudioPlayableChild_OnPlayed);
                AudioPlayables[i].OnLooped.RemoveListener(AudioPlayableChild_OnLooped);
                AudioPlayables[i].OnFinished.RemoveListener(AudioPlayableChild_OnFinished);
                AudioPlayables[i].OnPreFinished.RemoveListener(AudioPlayableChild_OnPreFinished);
                AudioPlayables[i].OnIsSoloChanged.RemoveListener(AudioPlayable_OnIsSoloChanged);
                AudioPlayables[i].Dispose();
            }

            if (_audioPlayables.Count > 0)
            {
                _audioPlayables.Clear();
            }
        }

        /// <summary>
        ///     Callback for AudioPlayables within this container when they play.
        /// </summary>
        /// <param name="audioPlayable">The child that played.</param>
        protected virtual void AudioPlayableChild_OnPlayed(AudioPlayable audioPlayable)
        {
            Log.Audio.LogFormat(1, "{0}.AudioPlayableChild_OnPlayed() playable={1} ", GetType(), audioPlayable);

            // Re-raises the child's event so listeners of the container never subscribe to
            // individual children.
            OnChildPlayed.Invoke(audioPlayable);
        }

        /// <summary>
        ///     Callback for AudioPlayables within this container when they prefinish.
        /// </summary>
        /// <param name="audioPlayable">The child that prefinished.</param>
        protected virtual void AudioPlayableChild_OnPreFinished(AudioPlayable audioPlayable)
        {
            Log.Audio.LogFormat(1, "{0}.AudioPlayable_OnFinished() playable={1} ", GetType(), audioPlayable);

            OnChildPreFinished.Invoke(audioPlayable);
        }

        /// <summary>
        ///     Callback for AudioPlayables within this container when they finish.
        /// </summary>
        /// <param name="audioPlayable">The child that finished.</param>
        protected virtual void AudioPlayableChild_OnFinished(AudioPlayable audioPlayable)
        {
            Log.Audio.LogFormat(1, "{0}.AudioPlayable_OnFinished() playable={1} ", GetType(), audioPlayable);

            OnChildFinished.Invoke(audioPlayable);
        }

        /// <summary>
        ///     Callback for AudioPlayables within this container when they iterate a loop.
        /// </summary>
        /// <param name="audioPlayable">The child that looped.</param>
        protected virtual void AudioPlayableChild_OnLooped(AudioPlayable audioPlayable)
        {
            OnChildLooped.Invoke(audioPlayable);
        }
    }
}
