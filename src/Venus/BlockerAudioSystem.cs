/*
 * Plays configured blocker sounds in response to animation clip events, held in a shared asset
 * rather than a scene object. Initialize instantiates a handler prefab to get an audio location,
 * then builds a lookup from event type to a wrapper holding the config, a playable on that
 * location and optional per-play settings. Each incoming event passes a repeat rule, may stop
 * other sounds, randomizes pitch or volume, and plays subject to one cooldown time shared by every
 * config that uses a cooldown.
 */
using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Components.Audio;
using NORLAFEN.Components.AnimationEvents;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/Systems/BlockerAudioSystem")]
    public class BlockerAudioSystem : ScriptableObjectSystem
    {
        private AudioLocation _audioLocation = null;
        /// <summary>
        /// Holds the event type from the previous call, whether or not that event had a config; the
        /// repeat rule compares against it.
        /// </summary>
        private AnimationClipEventType _lastAnimationClipEvent = null;
        /// <summary>
        /// Game time before which any cooldown-using event is skipped; one value is shared across
        /// all event types.
        /// </summary>
        private float _nextEvent;

        [SerializeField] private AnimationClipEventAudioConfig[] _configs = null;
        /// <summary>
        /// Built once by SetupAudioPlayables and null until Initialize runs, so
        /// OnAnimationClipEvent must not be called earlier.
        /// </summary>
        private Dictionary<AnimationClipEventType, AnimationClipEventAudioWrapper> _audioEventWrappers = null;

        struct AnimationClipEventAudioWrapper
        {
            public AnimationClipEventAudioConfig AudioConfig;
            public IAudioPlayable AudioPlayable;
            public PlayAudioSettings CustomPlaySettings;
        }

        [SerializeField] private BlockerAudioHandler _blockerAudioHandlerPrefab = null;
        private BlockerAudioHandler _blockerAudioHandler = null;

        public BlockerAudioHandler BlockerAudioHandler 
        {
            get 
            {
                EnsureBlockerAudioInstanceCreated();
                return _blockerAudioHandler;
            }
        }

        public void Initialize()
        {
            EnsureBlockerAudioInstanceCreated();
            SetupAudioPlayables();
            // Zero lets the first cooldown event play at once, since Time.time will normally be
            // greater.
            _nextEvent = 0;
        }

        private void EnsureBlockerAudioInstanceCreated()
        {
            // Unity's overloaded == also reports a destroyed handler as null, so a destroyed
            // instance is replaced with a new one.
            if (_blockerAudioHandler == null) 
            {
                _blockerAudioHandler = 
                Instantiate(_blockerAudioHandlerPrefab, Vector3.zero, Quaternion.identity);
                _audioLocation = _blockerAudioHandler.AudioLocation;
            }
        }

        private void SetupAudioPlayables()
        {
            if (_audioEventWrappers == null)
            {
                _audioEventWrappers = new Dictionary<AnimationClipEventType, AnimationClipEventAudioWrapper>();
                foreach (var config in _configs)
                {
                    // When several configs share an event type, the first in the array wins and
                    // later ones are ignored.
                    if (_audioEventWrappers.ContainsKey(config.AnimationClipEventType))
                    {
                        continue;
                    }

                    var wrapper = new AnimationClipEventAudioWrapper
                    {
                        AudioConfig = config,
                    };

                    wrapper.AudioPlayable = _audioLocation.CreateNewAudioPlayable(config.AudioAsset);

                    // A settings object is only made when pitch or volume is randomized; a sample
                    // asset starts from a clone of its own settings, while other asset types start
                    // from defaults.
                    if (config.UseCustomPitch || config.UseCustomVolume)
                    {
                        if (wrapper.AudioConfig.AudioAsset is AudioSampleAsset)
                        {
                            //If asset type is Sample then grab current play settings from asset
                            wrapper.CustomPlaySettings = (wrapper.AudioConfig.AudioAsset as AudioSampleAsset).PlayAudioSettings.Clone();
                        }
                        else
                        {
                            //If asset type is other (i.e. Event, or Timeline) then create fresh play settings
                            wrapper.CustomPlaySettings = new PlayAudioSettings();
                        }
                    }

                    _audioEventWrappers[config.AnimationClipEventType] = wrapper;
                }
            }
        }

        public void OnAnimationClipEvent(AnimationClipEventType animationClipEventType)
        {
            if (_audioEventWrappers.TryGetValue(animationClipEventType, out var wrapper))
            {
                // Unless repeats are allowed, an event equal to the previous one is ignored.
                // Example: A, A plays A once, but A, X, A plays it twice even if X has no config,
                // because every call records its event type.
                if (wrapper.AudioConfig.RepeatType == AudioClipEventRepeatType.AllowRepeat ||
                    _lastAnimationClipEvent != animationClipEventType)
                {
                    // Interruption runs before the cooldown check, so other sounds can be stopped
                    // even when this one is then held back; InterruptAll also stops this event's
                    // own playable.
                    if (wrapper.AudioConfig.InterruptType == AudioClipEventInterruptType.All)
                    {
                        InterruptAll();
                    }
                    else if (wrapper.AudioConfig.InterruptType == AudioClipEventInterruptType.Specific)
                    {
                        InterruptSpecific(wrapper.AudioConfig.InterruptTargets);
                    }
                    // Pitch and volume are randomized on every accepted event, including ones the
                    // cooldown then skips.
                    if (wrapper.AudioConfig.UseCustomPitch)
                    {
                        wrapper.CustomPlaySettings.Pitch = 
                            Random.Range(wrapper.AudioConfig.MinPitch, wrapper.AudioConfig.MaxPitch);
                    }

                    if (wrapper.AudioConfig.UseCustomVolume)
                    {
                        wrapper.CustomPlaySettings.Volume = 
                            Random.Range(wrapper.AudioConfig.MinVolume, wrapper.AudioConfig.MaxVolume);
                    }

                    // Example: CooldownTime 0.5 played at Time.time 2.0 sets the next allowed time
                    // to 2.5; a cooldown event at 2.3 or exactly 2.5 is skipped, one at 2.6 plays.
                    // Events without a cooldown neither check nor move this time.
                    if (wrapper.AudioConfig.UseCooldown && Time.time > _nextEvent)
                    {
                        wrapper.AudioPlayable.Play(wrapper.CustomPlaySettings);

                        _nextEvent = Time.time + wrapper.AudioConfig.CooldownTime;
                    }
                    else if (!wrapper.AudioConfig.UseCooldown)
                    {
                        wrapper.AudioPlayable.Play(wrapper.CustomPlaySettings);
                    }
                }
            }
            _lastAnimationClipEvent = animationClipEventType;
        }

        private void InterruptAll() 
        {
            foreach (var audioWrapper in _audioEventWrappers.Values)
            {
                if (audioWrapper.AudioPlayable.IsPlaying) 
                {
                    audioWrapper.AudioPlayable.Stop();
                }
            }
        }

        private void InterruptSpecific(AnimationClipEventType[] interruptTargets)
        {
            foreach (var interrupts in interruptTargets)
            {
                // Targets with no config in the lookup are skipped.
                if (_audioEventWrappers.TryGetValue(interrupts, out var otherWrapper))
                {
                    if (otherWrapper.AudioPlayable.IsPlaying)
                    {
                        otherWrapper.AudioPlayable.Stop();
                    }
                }
            }
        }
    }
}
