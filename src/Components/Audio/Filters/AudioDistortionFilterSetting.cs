/*
 * Stores one distortion level and keeps a matching AudioDistortionFilter on the AudioSource's
 * GameObject in sync with it. While IsEnabled is true, Apply adds the filter if it is absent and
 * sets its level. Otherwise Unapply removes the existing filter via AudioManager.DestroySafe.
 */
using UnityEngine;

namespace NORLAFEN.Components.Audio.Filters
{
    [System.Serializable]
    public class AudioDistortionFilterSetting : AudioFilterSetting
    {
        [SerializeField]
        public float DistortionLevel = 0.5f;


        public override void Reset()
        {
            IsEnabled = false;
            DistortionLevel = 0.5f;
        }

        public override void OnValidate()
        {
            // Values outside 0..1 are pinned, e.g. 1.3 becomes 1.
            DistortionLevel = Mathf.Clamp(DistortionLevel, 0, 1);
        }

        public override void Apply(AudioSource audioSource)
        {
            if(IsEnabled)
            {
                // An existing distortion filter on this GameObject is reused and overwritten,
                // whoever added it.
                AudioDistortionFilter audioDistortionFilter = audioSource.gameObject.GetComponent<AudioDistortionFilter>();
                if(audioDistortionFilter == null)
                {
                    audioDistortionFilter = audioSource.gameObject.AddComponent<AudioDistortionFilter>();
                }
                audioDistortionFilter.distortionLevel = DistortionLevel;
            }
            else
            {
                Unapply(audioSource);
            }
        }

        public override void Unapply(AudioSource audioSource)
        {
            AudioDistortionFilter audioDistortionFilter = audioSource.gameObject.GetComponent<AudioDistortionFilter>();
            if(audioDistortionFilter != null)
            {
                AudioManager.DestroySafe(audioDistortionFilter);
            }
        }
    }
}
