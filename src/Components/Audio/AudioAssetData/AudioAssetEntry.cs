/*
 * Bundles an AudioAsset with an optional mixer group and a bleed flag as one serializable entry.
 * The constructor leaves WillBleedAudio false, so it must be set separately.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace NORLAFEN.Components.Audio.AudioAssetData
{
    [System.Serializable]
    public class AudioAssetEntry
    {
        [SerializeField]
        public AudioAsset AudioAsset;
        [SerializeField]
        public AudioMixerGroup AudioMixerGroup;
        [SerializeField]
        public bool WillBleedAudio;

        public AudioAssetEntry(AudioAsset audioAsset,
                               AudioMixerGroup audioMixerGroup = null)
        {
            AudioAsset = audioAsset;
            AudioMixerGroup = audioMixerGroup;
        }
    }
}
