/*
 * Defines the data an animation clip event needs in order to play audio. It has two enums for
 * interrupting and repeating, and a serializable wrapper that pairs a config with a playable and
 * custom play settings. The ScriptableObject asset exposes every serialized field through a
 * read-only property. Nothing here reads the values; other code decides how the pitch, volume,
 * cooldown, repeat and interrupt settings are applied.
 */
using NORLAFEN.Components.AnimationEvents;
using NORLAFEN.Components.Audio;
using System;
using UnityEngine;

namespace NORLAFEN.Common
{
    public enum AudioClipEventInterruptType
    {
        /// <summary>
        /// Of None, All and Specific, only Specific has a matching list on the config,
        /// _interruptTargets.
        /// </summary>
        None = 0,
        All = 1,
        Specific = 2,
    }

    public enum AudioClipEventRepeatType
    {
        AllowRepeat = 0,
        NoRepeat = 1,
    }

    /// <summary>
    /// Groups one config with the playable chosen for it and a per-use PlayAudioSettings; being
    /// internal, it is usable only within this assembly.
    /// </summary>
    [Serializable]
    internal struct AnimationClipEventAudioWrapper
    {
        public AnimationClipEventAudioConfig AudioConfig;
        public IAudioPlayable AudioPlayable;
        public Components.Audio.PlayAudioSettings CustomPlaySettings;
    }

    /// <summary>
    /// What plays when an animation clip fires an event: the audio, its pitch and volume ranges, a cooldown, whether
    /// the same event may play twice in a row, and which other events' audio it interrupts.
    /// </summary>
    [CreateAssetMenu(menuName = "NORLAFEN/Animation Clip Event Audio Config")]
    public class AnimationClipEventAudioConfig : ScriptableObject
    {
        [SerializeField] private AnimationClipEventType _animationClipEventType;
        [SerializeField] private AudioAsset _audioAsset;
        [SerializeField] private bool _useCustomPitch;
        /// <summary>
        /// Pitch and volume bounds default to 1, so an asset that turns a custom flag on without
        /// editing them still holds a range of exactly 1 to 1.
        /// </summary>
        [SerializeField] private float _minPitch = 1f;
        [SerializeField] private float _maxPitch = 1f;
        [SerializeField] private bool _useCustomVolume;
        [SerializeField] private float _minVolume = 1f;
        [SerializeField] private float _maxVolume = 1f;
        [SerializeField] private bool _useCooldown;
        [SerializeField] private float _cooldownTime;
        [SerializeField] private AudioClipEventRepeatType _repeatType;
        [SerializeField] private AudioClipEventInterruptType _interruptType;
        [SerializeField] private AnimationClipEventType[] _interruptTargets;

        public AnimationClipEventType AnimationClipEventType => _animationClipEventType;
        public AudioAsset AudioAsset => _audioAsset;
        public bool UseCustomPitch => _useCustomPitch;
        public float MinPitch => _minPitch;
        public float MaxPitch => _maxPitch;
        public bool UseCustomVolume => _useCustomVolume;
        public float MinVolume => _minVolume;
        public float MaxVolume => _maxVolume;
        public bool UseCooldown => _useCooldown;
        public float CooldownTime => _cooldownTime;
        public AudioClipEventRepeatType RepeatType => _repeatType;
        public AudioClipEventInterruptType InterruptType => _interruptType;
        public AnimationClipEventType[] InterruptTargets => _interruptTargets;
    }
}
