/*
 * Holds high-pass cutoff and resonance and syncs them to an AudioHighPassFilter on the
 * AudioSource's GameObject. While IsEnabled is set, Apply adds or reuses that filter and copies
 * both values. Otherwise Unapply destroys any high-pass filter on the object through
 * AudioManager.DestroySafe.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Filters
{
    [System.Serializable]
    public class AudioHighPassFilterSetting : AudioFilterSetting
    {
        [SerializeField, Range(10, 22000)]
        public float CutoffFrequency = 5000;

        [SerializeField]
        public float HighpassResonanceQ = 1;


        public override void Reset()
        {
            IsEnabled = false;
            CutoffFrequency = 5000;
            HighpassResonanceQ = 1;
        }

        public override void OnValidate()
        {
            // Cutoff is clamped to 10..22000, matching the Range attribute, and Q to 1..10; e.g. a
            // Q of 0.5 becomes 1.
            CutoffFrequency = Mathf.Clamp(CutoffFrequency, 10, 22000);
            HighpassResonanceQ = Mathf.Clamp(HighpassResonanceQ, 1, 10);
        }

        public override void Apply(AudioSource audioSource)
        {
            if(IsEnabled)
            {
                // Reusing an existing filter means a second call only overwrites the values
                // instead of adding another component.
                AudioHighPassFilter audioHighPassFilter = audioSource.gameObject.GetComponent<AudioHighPassFilter>();
                if(audioHighPassFilter == null)
                {
                    audioHighPassFilter = audioSource.gameObject.AddComponent<AudioHighPassFilter>();
                }
                audioHighPassFilter.cutoffFrequency = CutoffFrequency;
                audioHighPassFilter.highpassResonanceQ = HighpassResonanceQ;
            }
            else
            {
                Unapply(audioSource);
            }
        }

        public override void Unapply(AudioSource audioSource)
        {
            AudioHighPassFilter audioHighPassFilter = audioSource.gameObject.GetComponent<AudioHighPassFilter>();
            if(audioHighPassFilter != null)
            {
                AudioManager.DestroySafe(audioHighPassFilter);
            }
        }
    }
}
