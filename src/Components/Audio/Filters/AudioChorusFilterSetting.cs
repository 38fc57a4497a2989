/*
 * Holds the chorus parameters for a sound and mirrors them onto a Unity AudioChorusFilter on the
 * AudioSource's GameObject. OnValidate clamps each value into range. While IsEnabled is set, Apply
 * creates the filter when needed and copies every value. Otherwise Apply falls through to Unapply,
 * which removes any existing AudioChorusFilter through AudioManager.DestroySafe.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Filters
{
    [System.Serializable]
    public class AudioChorusFilterSetting : AudioFilterSetting
    {
        [SerializeField]
        public float DryMix = 0.5f;

        [SerializeField]
        public float WetMix1 = 0.5f;

        [SerializeField]
        public float WetMix2 = 0.5f;

        [SerializeField]
        public float WetMix3 = 0.5f;

        [SerializeField]
        public float Delay = 40;

        [SerializeField]
        public float Rate = 0.03f;
        
        [SerializeField]
        public float Depth = 0.03f;


        public override void Reset()
        {
            IsEnabled = false;
            DryMix = 0.5f;
            WetMix1 = 0.5f;
            WetMix2 = 0.5f;
            WetMix3 = 0.5f;
            Delay = 40;
            Rate = 0.8f;
            Depth = 0.03f;
        }

        public override void OnValidate()
        {
            // Mix levels are fractions in 0..1. Delay is kept between 0.1 and 100, e.g. 0 becomes
            // 0.1, and Rate is held within 0..20.
            DryMix = Mathf.Clamp(DryMix, 0, 1);
            WetMix1 = Mathf.Clamp(WetMix1, 0, 1);
            WetMix2 = Mathf.Clamp(WetMix2, 0, 1);
            WetMix3 = Mathf.Clamp(WetMix3, 0, 1);
            Delay = Mathf.Clamp(Delay, 0.1f, 100);
            Rate = Mathf.Clamp(Rate, 0, 20);
            Depth = Mathf.Clamp(Depth, 0, 1);
        }

        public override void Apply(AudioSource audioSource)
        {
            // Because a disabled setting removes the component, turning IsEnabled off and calling
            // Apply again takes the chorus off the source.
            if(IsEnabled)
            {
                // Any chorus filter already on the GameObject is reused, so repeated Apply calls
                // update one component instead of stacking new ones.
                AudioChorusFilter audioChorusFilter = audioSource.gameObject.GetComponent<AudioChorusFilter>();
                if(audioChorusFilter == null)
                {
                    audioChorusFilter = audioSource.gameObject.AddComponent<AudioChorusFilter>();
                }
                audioChorusFilter.dryMix = DryMix;
                audioChorusFilter.wetMix1 = WetMix1;
                audioChorusFilter.wetMix2 = WetMix2;
                audioChorusFilter.wetMix3 = WetMix3;
                audioChorusFilter.delay = Delay;
                audioChorusFilter.rate = Rate;
                audioChorusFilter.depth = Depth;
            }
            else
            {
                Unapply(audioSource);
            }
        }

        public override void Unapply(AudioSource audioSource)
        {
            AudioChorusFilter audioChorusFilter = audioSource.gameObject.GetComponent<AudioChorusFilter>();
            if(audioChorusFilter != null)
            {
                AudioManager.DestroySafe(audioChorusFilter);
            }
        }
    }
}
