/*
 * Describes how a sound is stopped, through one Release toggle holding a duration. OnChanged keeps
 * Release between 0 and 2. Stop uses Release and the sample's playback position to decide whether
 * the sample is stopped at once.
 */
using NORLAFEN.Components.Audio.Settings;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Data;
using UnityEngine;

namespace NORLAFEN.Components.Audio
{
    [System.Serializable]
    public class StopAudioSettings : AudioSettings, IStopAudioSettings
    {
        [Tooltip("Upon Stop(), the volume will 'fade out' over this duration")]
        [SerializeField]
        private NumericFloatToggle _release = new NumericFloatToggle(0f, false, "(Default)");


        /// <summary>
        /// Release is assigned as it is rather than rebuilt.
        /// </summary>
        public StopAudioSettings Clone() 
        {
            StopAudioSettings settings = new StopAudioSettings();
            settings.Release = Release;
            return settings;
        }

        public NumericFloatToggle Release
        {
            get
            {
                return _release;
            }
            set
            {
                _release = value;
            }
        }


        public override void OnChanged()
        {
            // Modifies the toggle in place, e.g. a Release of 3 becomes 2 and -1 becomes 0;
            // Release must not be null.
            Release.Value = Mathf.Clamp(Release.Value, 0, 2);
        }

        public override string ToString()
        {
            ToStringObject toStringObject = new ToStringObject(this, true);
            toStringObject.AddMember("Release", Release.Value);
            return toStringObject.ToString();
        }

        public override void Reset()
        {
            Release = new NumericFloatToggle(0f, false, "(Default)");
        }

        public override void SoftReset()
        {
            Reset();
        }

        /// <summary>
        /// If Release is disabled, or playback is already past the AudioSampleAsset's LoopPoint,
        /// the sample is stopped with Stop(false). If Release is enabled and TimeCurrent is at or
        /// before LoopPoint, only a log entry is written here. For example, with Release on and
        /// LoopPoint 2.0, TimeCurrent 1.0 logs and TimeCurrent 3.0 stops.
        /// </summary>
        public void Stop(AudioSample audioSample)
        {
            if(Release.IsEnabled)
            {
                if(audioSample.TimeCurrent <= audioSample.AudioSampleAsset.LoopPoint)
                {
                    Log.Audio.LogFormat("{0}.Stop() not immediate. Fade out with Release:{1}", this, Release.Value);
                }
                else
                {
                    audioSample.Stop(false);
                }
            }
            else
            {
                audioSample.Stop(false);
            }
        }
    }
}
