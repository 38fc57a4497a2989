/*
 * Carries the full parameter set of a reverb and copies it onto an AudioReverbFilter on the
 * AudioSource's GameObject. Level fields are integers, while times, ratios and delays are floats.
 * OnValidate clamps every field to the bounds its Range attribute shows, so values assigned from
 * code are pinned too when it runs. When IsEnabled is true, Apply adds or reuses the filter and
 * writes all fourteen parameters. Otherwise Unapply destroys any reverb filter present via
 * AudioManager.DestroySafe.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Filters
{
    [System.Serializable]
    public class AudioReverbFilterSetting : AudioFilterSetting
    {
        /// <summary>
        /// DryLevel and ReflectionDelay have no initializer, so they start at 0, the same values
        /// Reset gives them.
        /// </summary>
        [SerializeField, Range(-10000, 0)]
        public int DryLevel;

        [SerializeField, Range(0, 0.3f)]
        public float ReflectionDelay;

        [SerializeField, Range(-10000, 0)]
        public int Room = -1000;

        [SerializeField, Range(-10000, 0)]
        public int RoomHF = -100;

        [SerializeField, Range(-10000, 0)]
        public int RoomLF = -100;

        [SerializeField, Range(0.1f, 20)]
        public float DecayTime = 1.49f;

        [SerializeField, Range(0.1f, 2)]
        public float DecayHFRatio = 0.83f;

        [SerializeField, Range(-10000, 1000)]
        public int ReflectionLevel = -2602;

        [SerializeField, Range(-10000, 2000)]
        public int ReverbLevel = 200;

        [SerializeField, Range(0, 0.1f)]  
        public float ReverbDelay = 0.011f;

        [SerializeField, Range(1000, 20000)] 
        public int HFReference = 5000;

        [SerializeField, Range(20, 1000)]  
        public int LFReference = 250;

        [SerializeField, Range(0, 100)]  
        public int Diffusion = 100;

        [SerializeField, Range(0, 100)] 
        public int Density = 100;


        /// <summary>
        /// Restores exactly the field initializer values, so a reset setting matches a freshly
        /// constructed one and is disabled.
        /// </summary>
        public override void Reset()
        {
            IsEnabled = false;
            DryLevel = 0;
            Room = -1000;
            RoomHF = -100;
            RoomLF = -100;
            DecayTime = 1.49f;
            DecayHFRatio = 0.83f;
            ReflectionLevel = -2602;
            ReflectionDelay = 0;
            ReverbLevel = 200;
            ReverbDelay = 0.011f;
            HFReference = 5000;
            LFReference = 250;
            Diffusion = 100;
            Density = 100;
        }

        public override void OnValidate()
        {
            // Integer fields use the int overload of Mathf.Clamp, so they stay integral; e.g. Room
            // 500 becomes 0 and LFReference 5 becomes 20.
            DryLevel = Mathf.Clamp(DryLevel, -10000, 0);
            Room = Mathf.Clamp(Room, -10000, 0);
            RoomHF = Mathf.Clamp(RoomHF, -10000, 0);
            RoomLF = Mathf.Clamp(RoomLF, -10000, 0);
            DecayTime = Mathf.Clamp(DecayTime, 0.1f, 20);
            DecayHFRatio = Mathf.Clamp(DecayHFRatio, 0.1f, 2);
            ReflectionLevel = Mathf.Clamp(ReflectionLevel, -10000, 1000);
            ReflectionDelay = Mathf.Clamp(ReflectionDelay, 0, 0.3f);
            ReverbLevel = Mathf.Clamp(ReverbLevel, -10000, 2000);
            ReverbDelay = Mathf.Clamp(ReverbDelay, 0, 0.1f);
            HFReference = Mathf.Clamp(HFReference, 1000, 20000);
            LFReference = Mathf.Clamp(LFReference, 20, 1000);
            Diffusion = Mathf.Clamp(Diffusion, 0, 100);
            Density = Mathf.Clamp(Density, 0, 100);
        }

        public override void Apply(AudioSource audioSource)
        {
            if(IsEnabled)
            {
                AudioReverbFilter audioReverbFilter = audioSource.gameObject.GetComponent<AudioReverbFilter>();
                if(audioReverbFilter == null)
                {
                    audioReverbFilter = audioSource.gameObject.AddComponent<AudioReverbFilter>();
                }
                // Integer levels are widened to the filter's float properties. Every parameter is
                // rewritten on each call, not just the ones that changed.
                audioReverbFilter.dryLevel = DryLevel;
                audioReverbFilter.room = Room;
                audioReverbFilter.roomHF = RoomHF;
                audioReverbFilter.roomLF = RoomLF;
                audioReverbFilter.decayTime = DecayTime;
                audioReverbFilter.decayHFRatio = DecayHFRatio;
                audioReverbFilter.reflectionsLevel = ReflectionLevel;
                audioReverbFilter.reflectionsDelay = ReflectionDelay;
                audioReverbFilter.reverbLevel = ReverbLevel;
                audioReverbFilter.reverbDelay = ReverbDelay;
                audioReverbFilter.hfReference = HFReference;
                audioReverbFilter.lfReference = LFReference;
                audioReverbFilter.diffusion = Diffusion;
                audioReverbFilter.density = Density;
            }
            else
            {
                Unapply(audioSource);
            }
        }

        public override void Unapply(AudioSource audioSource)
        {
            AudioReverbFilter audioReverbFilter = audioSource.gameObject.GetComponent<AudioReverbFilter>();
            if(audioReverbFilter != null)
            {
                AudioManager.DestroySafe(audioReverbFilter);
            }
        }
    }
}
