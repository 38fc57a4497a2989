/*
 * Plays character sounds in response to animation clip events. Awake builds one wrapper per event
 * type from the serialized configs, then subscribes to the handler's event. Each wrapper holds its
 * config, an audio playable created at the character's audio location, and optional per-play
 * settings. On each event the matching wrapper is checked against its repeat rule, may stop other
 * playing sounds, gets random pitch and volume written into its settings, and plays subject to a
 * cooldown. The last event type and the cooldown deadline are shared by all event types.
 */
using System.Collections.Generic;
using NORLAFEN.Components.Audio;
using NORLAFEN.Components.AnimationEvents;
using UnityEngine;

namespace NORLAFEN.Common
{
    public class AnimationClipEventAudioController : MonoBehaviour
    {
        [SerializeField] private AnimationEventsHandler _animationEventsHandler;
        [SerializeField] private AudioLocation _characterAudioLocation;
        [SerializeField] private AnimationClipEventAudioConfig[] _configs;

        /// <summary>
        /// Keyed by event type; when several configs share a type, only the first one is used.
        /// </summary>
        private Dictionary<AnimationClipEventType, AnimationClipEventAudioWrapper> _audioEventWrappers;
        /// <summary>
        /// Type of the most recent event received, compared against for the no-repeat rule.
        /// </summary>
        private AnimationClipEventType _lastAnimationClipEvent;
        /// <summary>
        /// Time.time that must be passed before a cooldown-enabled sound plays; one value for all
        /// types, so a cooldown started by one type also blocks every other type that uses a
        /// cooldown.
        /// </summary>
        private float _nextEvent;

        private void Awake()
        {
            // The dictionary is built before subscribing so the first event already finds it.
            SetupAudioPlayables();
            _animationEventsHandler.OnAnimationClipEvent.AddListener(OnAnimationClipEvent);
        }

        private void SetupAudioPlayables()
        {
            _audioEventWrappers = new Dictionary<AnimationClipEventType, AnimationClipEventAudioWrapper>();
            foreach (AnimationClipEventAudioConfig config in _configs)
            {
                if (_audioEventWrappers.ContainsKey(config.AnimationClipEventType))
                {
                    continue;
                }

                AnimationClipEventAudioWrapper wrapper = new AnimationClipEventAudioWrapper() {AudioConfig = config};
                wrapper.AudioPlayable = _characterAudioLocation.CreateNewAudioPlayable(config.AudioAsset);
                
                //Copy over play settings if custom pitch or volume is enabled
                if (config.UseCustomPitch || config.UseCustomVolume)
                {
                    // When neither custom flag is set, CustomPlaySettings stays null and Play
                    // later receives that null.
                    if (wrapper.AudioConfig.AudioAsset is AudioSampleAsset audioAsset)
                    {
                        wrapper.CustomPlaySettings = audioAsset.PlayAudioSettings.Clone();
                    }
                    else
                    {
                        wrapper.CustomPlaySettings = new PlayAudioSettings();
                    }
                }

                _audioEventWrappers[config.AnimationClipEventType] = wrapper;
            }
        }
        
        private void OnAnimationClipEvent(AnimationClipEventType animationClipEventType)
        {
            // Events with no config play nothing but still update the last-event record below.
            if (_audioEventWrappers.TryGetValue(animationClipEventType, out AnimationClipEventAudioWrapper audioWrapper))
            {
                //only invoke if the repeat type says so
                if (audioWrapper.AudioConfig.RepeatType == AudioClipEventRepeatType.AllowRepeat || _lastAnimationClipEvent != animationClipEventType)
                {
                    //Handle interruptions
                    if (audioWrapper.AudioConfig.InterruptType == AudioClipEventInterruptType.All)
                    {
                        // This includes the wrapper's own playable, so an instance of this sound
                        // that is already playing is stopped before it plays again.
                        InterruptAll();
                    }
                    else if (audioWrapper.AudioConfig.InterruptType == AudioClipEventInterruptType.Specific)
                    {
                        InterruptSpecific(audioWrapper.AudioConfig.InterruptTargets);
                    }
                    
                    //Setup custom parameters if enabled
                    if (audioWrapper.AudioConfig.UseCustomPitch)
                    {
                        // Drawn again on every play from the inclusive range MinPitch to MaxPitch.
                        audioWrapper.CustomPlaySettings.Pitch = Random.Range(audioWrapper.AudioConfig.MinPitch, audioWrapper.AudioConfig.MaxPitch);
                    }

                    if (audioWrapper.AudioConfig.UseCustomVolume)
                    {
                        audioWrapper.CustomPlaySettings.Volume = Random.Range(audioWrapper.AudioConfig.MinVolume, audioWrapper.AudioConfig.MaxVolume);
                    }
                    
                    //Finally play the sound
                    if (audioWrapper.AudioConfig.UseCooldown && Time.time > _nextEvent)
                    {
                        // The check is strict: after a play at 10.0 with a 0.5 s cooldown, the
                        // next cooldown play needs Time.time above 10.5. Interruption and the
                        // random draws above have already run, so a play blocked here has still
                        // stopped its targets.
                        audioWrapper.AudioPlayable.Play(audioWrapper.CustomPlaySettings);
                        _nextEvent = Time.time + audioWrapper.AudioConfig.CooldownTime;
                    }
                    else if (!audioWrapper.AudioConfig.UseCooldown)
                    {
                        audioWrapper.AudioPlayable.Play(audioWrapper.CustomPlaySettings);
                    }
                }
            }
            
            // Unmapped events also count, so A, unmapped B, A lets the second A play even when
            // repeats are not allowed.
            _lastAnimationClipEvent = animationClipEventType;
        }

        private void InterruptAll()
        {
            // Only playables that are currently playing get Stop.
            foreach (AnimationClipEventAudioWrapper audioEvent in _audioEventWrappers.Values)
            {
                if (audioEvent.AudioPlayable.IsPlaying)
                {
                    audioEvent.AudioPlayable.Stop();
                }
            }
        }

        private void InterruptSpecific(AnimationClipEventType[] interruptTargets)
        {
            foreach (AnimationClipEventType interruptType in interruptTargets)
            {
                // Targets that have no config are skipped.
                if (_audioEventWrappers.TryGetValue(interruptType, out AnimationClipEventAudioWrapper audioEvent))
                {
                    if (audioEvent.AudioPlayable.IsPlaying)
                    {
                        audioEvent.AudioPlayable.Stop();
                    }
                }
            }
        }
    }
}
