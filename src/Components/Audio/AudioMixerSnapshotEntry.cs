/*
 * Holds one audio mixer snapshot together with the time to transition to it and an intensity
 * weight, and orders entries by that intensity.
 */
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Tickable;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.Audio
{
    [System.Serializable]
    public class AudioMixerSnapshotEntry
    {
        [SerializeField]
        public UnityEngine.Audio.AudioMixerSnapshot AudioMixerSnapshot;
        [SerializeField]
        public float TransitionTime = 0.1f;
        /// <summary>
        /// Range only limits editing in the Inspector; the constructor stores any value given.
        /// </summary>
        [Range(0f, 1f)]
        [SerializeField]
        public float Intensity = 1f;

        public AudioMixerSnapshotEntry(UnityEngine.Audio.AudioMixerSnapshot audioMixerSnapshot, float intensity, float transitionTime)
        {
            AudioMixerSnapshot = audioMixerSnapshot;
            Intensity = intensity;
            TransitionTime = transitionTime;
        }

        /// <summary>
        /// Compares by Intensity alone, ignoring snapshot and transition time, so an entry at 0.3
        /// against one at 0.7 gives -1.
        /// </summary>
        public int CompareTo(AudioMixerSnapshotEntry b)
        {
            if (Intensity < b.Intensity)
            {
                return -1;
            }
            else if (Intensity > b.Intensity)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
