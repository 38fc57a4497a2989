/*
 * Stores echo parameters and mirrors them onto an AudioEchoFilter on the AudioSource's GameObject.
 * OnValidate clamps them to the ranges noted beside each field. While IsEnabled holds, Apply adds
 * or reuses the filter and copies all four values. A disabled setting removes the filter through
 * Unapply.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Filters
{
    [System.Serializable]
    public class AudioEchoFilterSetting : AudioFilterSetting
    {
        [SerializeField]
        public float Delay = 500f;//10 to 5000,

        [SerializeField]
        public float DecayRatio = 0.5f;//0 to 1,

        [SerializeField]
        public float WetMix = 1f;//0 to 1,
        
        [SerializeField]
        public float DryMix = 1f;//0 to 1,


        public override void Reset()
        {
            IsEnabled = false;
            Delay = 500f;
            DecayRatio = 0.5f;
            WetMix = 1f;
            DryMix = 1f;
        }

        public override void OnValidate()
        {
            // Delay has the widest range: an inspector value of 2 is raised to 10, and 9000 is
            // lowered to 5000.
            Delay = Mathf.Clamp(Delay, 10, 5000);
            DecayRatio = Mathf.Clamp(DecayRatio, 0, 1);
            WetMix = Mathf.Clamp(WetMix, 0, 1);
            DryMix = Mathf.Clamp(DryMix, 0, 1);
        }

        public override void Apply(AudioSource audioSource)
        {
            if(IsEnabled)
            {
                // Only one echo filter per GameObject is managed; an existing one is reconfigured
                // rather than duplicated.
                AudioEchoFilter audioEchoFilter = audioSource.gameObject.GetComponent<AudioEchoFilter>();
                if(audioEchoFilter == null)
                {
                    audioEchoFilter = audioSource.gameObject.AddComponent<AudioEchoFilter>();
                }
                audioEchoFilter.delay = Delay;
                audioEchoFilter.decayRatio = DecayRatio;
                audioEchoFilter.wetMix = WetMix;
                audioEchoFilter.dryMix = DryMix;
            }
            else
            {
                Unapply(audioSource);
            }
        }

        public override void Unapply(AudioSource audioSource)
        {
            AudioEchoFilter audioEchoFilter = audioSource.gameObject.GetComponent<AudioEchoFilter>();
            if(audioEchoFilter != null)
            {
                AudioManager.DestroySafe(audioEchoFilter);
            }
        }
    }
}
