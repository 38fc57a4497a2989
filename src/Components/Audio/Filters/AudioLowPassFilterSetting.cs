/*
 * Holds low-pass cutoff and resonance and syncs them to an AudioLowPassFilter on the AudioSource's
 * GameObject. While IsEnabled is true, Apply adds the filter if none is present and writes both
 * values. Otherwise Unapply destroys any low-pass filter found there via AudioManager.DestroySafe.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Filters
{
    [System.Serializable]
    public class AudioLowPassFilterSetting : AudioFilterSetting
    {
        [SerializeField, Range(0, 22000)]
        public float CutoffFrequency = 5000;

        [SerializeField]
        public float LowpassResonanceQ = 1;


        public override void Reset()
        {
            IsEnabled = false;
            CutoffFrequency = 5000;
            LowpassResonanceQ = 1;
        }

        public override void OnValidate()
        {
            // Unlike the high-pass setting, cutoff may go down to 0. Q stays within 1..10, e.g. 12
            // becomes 10.
            CutoffFrequency = Mathf.Clamp(CutoffFrequency, 0, 22000);
            LowpassResonanceQ = Mathf.Clamp(LowpassResonanceQ, 1, 10);
        }

        public override void Apply(AudioSource audioSource)
        {
            if(IsEnabled)
            {
                // One low-pass filter per GameObject: an existing one is reused and overwritten.
                AudioLowPassFilter audioLowPassFilter = audioSource.gameObject.GetComponent<AudioLowPassFilter>();
                if(audioLowPassFilter == null)
                {
                    audioLowPassFilter = audioSource.gameObject.AddComponent<AudioLowPassFilter>();
                }
                audioLowPassFilter.cutoffFrequency = CutoffFrequency;
                audioLowPassFilter.lowpassResonanceQ = LowpassResonanceQ;
            }
            else
            {
                Unapply(audioSource);
            }
        }

        public override void Unapply(AudioSource audioSource)
        {
            AudioLowPassFilter audioLowPassFilter = audioSource.gameObject.GetComponent<AudioLowPassFilter>();
            if(audioLowPassFilter != null)
            {
                AudioManager.DestroySafe(audioLowPassFilter);
            }
        }
    }
}
