/*
 * Groups the six filter settings of one sound and passes each operation on to all of them. Apply,
 * Reset and OnValidate each visit chorus, distortion, echo, reverb, low-pass and high-pass in that
 * order. One Apply call therefore leaves every enabled filter present on the AudioSource's
 * GameObject and every disabled one removed.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Filters
{
    [System.Serializable]
    public class AudioFilterSettings
    {
        [SerializeField]
        public AudioChorusFilterSetting AudioChorusFilterSetting;

        [SerializeField]
        public AudioDistortionFilterSetting AudioDistortionFilterSetting;

        [SerializeField]
        public AudioEchoFilterSetting AudioEchoFilterSetting;

        [SerializeField]
        public AudioReverbFilterSetting AudioReverbFilterSetting;

        [SerializeField]
        public AudioLowPassFilterSetting AudioLowPassFilterSetting;

        [SerializeField]
        public AudioHighPassFilterSetting AudioHighPassFilterSetting;


        /// <summary>
        /// Each of the six fields must be non-null, since none is checked. Filters added during one
        /// call are appended in this order; for example, enabling echo and low-pass together adds
        /// echo first.
        /// </summary>
        public void Apply(AudioSource audioSource)
        {
            AudioChorusFilterSetting.Apply(audioSource);
            AudioDistortionFilterSetting.Apply(audioSource);
            AudioEchoFilterSetting.Apply(audioSource);
            AudioReverbFilterSetting.Apply(audioSource);
            AudioLowPassFilterSetting.Apply(audioSource);
            AudioHighPassFilterSetting.Apply(audioSource);
        }

        public void Reset()
        {
            AudioChorusFilterSetting.Reset();
            AudioDistortionFilterSetting.Reset();
            AudioEchoFilterSetting.Reset();
            AudioReverbFilterSetting.Reset();
            AudioLowPassFilterSetting.Reset();
            AudioHighPassFilterSetting.Reset();
        }

        public void OnValidate()
        {
            AudioChorusFilterSetting.OnValidate();
            AudioDistortionFilterSetting.OnValidate();
            AudioEchoFilterSetting.OnValidate();
            AudioReverbFilterSetting.OnValidate();
            AudioLowPassFilterSetting.OnValidate();
            AudioHighPassFilterSetting.OnValidate();
        }
    }
}
