using NORLAFEN.Components.Audio;
using System;
using UnityEngine;

namespace NORLAFEN.Common
{
    public enum AudioClipEventInterruptType
    {
        None = 0,
        All = 1,
        Specific = 2,
    }

    public enum AudioClipEventRepeatType
    {
        AllowRepeat = 0,
        NoRepeat = 1,
    }

    [Serializable]
    internal struct AnimationClipEventAudioWrapper
    {
        public AnimationClipEventAudioConfig AudioConfig;
        public IAudioPlayable AudioPlayable;
        public Components.Audio.PlayAudioSettings CustomPlaySettings;
    }
}
