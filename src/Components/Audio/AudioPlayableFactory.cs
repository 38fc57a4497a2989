using NORLAFEN.Components.Utilities.Exceptions;
using UnityEngine;
using UnityEngine.Audio;

namespace NORLAFEN.Components.Audio
{
    /// <summary>
    ///     Creates the AudioPlayable that plays an AudioAsset, by the asset's type.
    /// </summary>
    public static class AudioPlayableFactory
    {
        /// <summary>
        ///     The AudioPlayable the AudioManager holds for this asset, location and AudioSource; else a new one.
        /// </summary>
        public static AudioPlayable FindOrCreateNewAudioPlayable(AudioAsset audioAsset, AudioLocation audioLocation, AudioSource audioSource, bool isRuntimeOnly, AudioMixerGroup audioMixerGroup, PlayAudioSettings playAudioSettings)
        {
            AudioPlayable audioPlayable = AudioManager.Instance.GetRegisteredAudioPlayable(audioAsset, audioLocation, audioSource);
            return audioPlayable ?? CreateNewAudioPlayable(audioAsset, audioLocation, audioSource, isRuntimeOnly, audioMixerGroup, playAudioSettings);
        }

        /// <param name="audioSource">A sample plays on it; if null, on the next available one of the location.
        /// A container plays on its children's, so it gives it back to the location.</param>
        /// <param name="isRuntimeOnly">True: ticked by the scheduler at runtime. False: ticked by the container that holds it.</param>
        public static AudioPlayable CreateNewAudioPlayable(AudioAsset audioAsset, AudioLocation audioLocation, AudioSource audioSource, bool isRuntimeOnly, AudioMixerGroup audioMixerGroup, PlayAudioSettings playAudioSettings)
        {
            if (!(audioAsset is AudioSampleAsset) && audioSource != null)
            {
                audioLocation.FreeAvailableAudioSource(audioSource);
            }

            AudioPlayable audioPlayable = null;
            switch (audioAsset)
            {
                case AudioSampleAsset audioSampleAsset:
                    audioPlayable = new AudioSample(audioSampleAsset, audioLocation, audioSource ?? audioLocation.TakeAvailableAudioSource(), isRuntimeOnly, audioMixerGroup, playAudioSettings);
                    break;
                case AudioVariationAsset audioVariationAsset:
                    audioPlayable = new AudioVariation(audioVariationAsset, audioLocation, audioSource, isRuntimeOnly, audioMixerGroup, playAudioSettings);
                    break;
                case AudioTrackAsset audioTrackAsset:
                    audioPlayable = new AudioTrack(audioTrackAsset, audioLocation, isRuntimeOnly, audioMixerGroup, playAudioSettings);
                    break;
                case AudioCompositionAsset audioCompositionAsset:
                    audioPlayable = new AudioComposition(audioCompositionAsset, audioLocation, isRuntimeOnly, audioMixerGroup, playAudioSettings);
                    break;
                default:
                    SwitchDefaultException.Throw(audioAsset);
                    break;
            }

            audioPlayable.Refresh(false);
            return audioPlayable;
        }
    }
}
