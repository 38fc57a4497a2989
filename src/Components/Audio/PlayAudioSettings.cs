/*
 * Describes how a sound is played: volume, pitch, looping, start and loop delays, and an interrupt
 * mode for repeated Play requests. The numeric toggles pair a value with an enabled flag, and only
 * enabled delays are honoured. OnChanged clamps the values after edits, and Apply copies volume
 * and pitch onto an AudioSample. Play starts the sample's AudioSource either now or after the
 * delay that fits the current loop count.
 */
using NORLAFEN.Components.Audio.Settings;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Data;
using UnityEngine;

namespace NORLAFEN.Components.Audio
{
    [System.Serializable]
    public class PlayAudioSettings : AudioSettings, IPlayAudioSettings
    {
        [Tooltip("Determines behavior for when Play() is called while already IsPlaying==true")]
        [SerializeField]
        private InterruptType _interruptType;

        [Tooltip("The loudness of the audible content during playback.")]
        [SerializeField]
        [Range(0, 1)]
        private float _volume = 1;

        [Tooltip("The frequency of the audible content during playback.")]
        [SerializeField]
        [Range(0.1f,10)]
        private float _pitch = 1;

        /// <summary>
        /// Defaults to value -1 with the toggle off; OnChanged keeps Value within -1..10.
        /// </summary>
        [SerializeField]
        [Tooltip("Determines if this AudioAsset loops and how many times")]
        private NumericIntToggle _loop = new NumericIntToggle(-1, false, "(Infinite)");

        [Tooltip("Delay between Play() call and when audibility begins ")]
        [SerializeField]
        private NumericFloatToggle _delayBeforePlay = new NumericFloatToggle(0f, false, "(Default)");

        [Tooltip("Delay between internal looping call and when audibility for when audibility resumes")]
        [SerializeField]
        private NumericFloatToggle _delayBeforeLoop = new NumericFloatToggle(0f, false, "(Default)");


        /// <summary>
        /// Loop is rebuilt from its Value and IsEnabled with its default label; the two delay
        /// toggles are assigned as they are.
        /// </summary>
        public PlayAudioSettings Clone()
        {
            PlayAudioSettings settings = new PlayAudioSettings();
            settings.Loop = new NumericIntToggle(Loop.Value, Loop.IsEnabled, "(Infinite)");
            settings.Volume = Volume;
            settings.Pitch = Pitch;
            settings.DelayBeforePlay = DelayBeforePlay;
            settings.DelayBeforeLoop = DelayBeforeLoop;
            settings.InterruptType = InterruptType;
            return settings;
        }

        public float Volume
        {
            get
            {
                return _volume;
            }
            set
            {
                _volume = value;
            }
        }
        public float Pitch
        {
            get
            {
                return _pitch;
            }
            set
            {
                _pitch = value;
            }
        }

        public InterruptType InterruptType
        {
            get
            {
                return _interruptType;
            }
            set
            {
                _interruptType = value;
            }
        }

        public NumericIntToggle Loop
        {
            get
            {
                return _loop;
            }
            set
            {
                _loop = value;
            }
        }

        public NumericFloatToggle DelayBeforePlay
        {
            get
            {
                return _delayBeforePlay;
            }
            set
            {
                _delayBeforePlay = value;
            }
        }

        public NumericFloatToggle DelayBeforeLoop
        {
            get
            {
                return _delayBeforeLoop;
            }
            set
            {
                _delayBeforeLoop = value;
            }
        }


        /// <summary>
        /// Clamps after an edit: volume 0..1, pitch 0.1..10, loop -1..10, start delay 0..10 and
        /// loop delay -10..10; e.g. pitch 0 becomes 0.1. The toggles are modified in place, so they
        /// must not be null.
        /// </summary>
        public override void OnChanged()
        {
            Volume = Mathf.Clamp(Volume, 0, 1);
            Pitch = Mathf.Clamp(Pitch, 0.1f, 10);
            Loop.Value = Mathf.Clamp(Loop.Value, -1, 10);
            DelayBeforePlay.Value = Mathf.Clamp(DelayBeforePlay.Value, 0, 10);
            DelayBeforeLoop.Value = Mathf.Clamp(DelayBeforeLoop.Value, -10, 10);
        }

        /// <summary>
        /// Rebuilds the three toggles with their initializer values, puts volume and pitch back to
        /// 1, and sets InterruptType to Always.
        /// </summary>
        public override void Reset()
        {
            _loop = new NumericIntToggle(-1, false, "(Infinite)");
            _delayBeforePlay = new NumericFloatToggle(0f, false, "(Default)");
            _delayBeforeLoop = new NumericFloatToggle(0f, false, "(Default)");
            Volume = 1;
            Pitch = 1;
            InterruptType = InterruptType.Always;
        }

        /// <summary>
        /// Only loop, volume and pitch appear in the text; the delays and InterruptType are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            ToStringObject toStringObject = new ToStringObject(this, true);
            toStringObject.AddMember("Loop", Loop.Value);
            toStringObject.AddMember("Volume", Volume);
            toStringObject.AddMember("Pitch", Pitch);
            return toStringObject.ToString();
        }

        /// <summary>
        /// Same as Reset here; nothing is kept.
        /// </summary>
        public override void SoftReset()
        {
            Reset();
        }

        /// <summary>
        /// A value approximately -1 means keep the sample's own value, and an equal value is not
        /// written again. For example, Volume 0.5 on a sample at 1 sets it to 0.5, while Volume -1
        /// leaves it at 1.
        /// </summary>
        public void Apply(ref AudioSample audioSample)
        {
            if(!Mathf.Approximately(Volume,-1f) && !Mathf.Approximately(audioSample.Volume, Volume))
            {
                audioSample.Volume = Volume;
            }

            if(!Mathf.Approximately(Pitch, -1f) && !Mathf.Approximately(audioSample.Pitch, Pitch))
            {
                audioSample.Pitch = Pitch;
            }
        }

        /// <summary>
        /// loopCount 0 means the first play and uses DelayBeforePlay; any higher count uses
        /// DelayBeforeLoop. A null or disabled toggle means no delay.
        /// </summary>
        public void Play(AudioSample audioSample, int loopCount)
        {
            if (audioSample.AudioSourceValid)
            {
                float playDelay = 0f;
                if(loopCount > 0)
                {
                    if(DelayBeforeLoop != null && DelayBeforeLoop.IsEnabled)
                    {
                        playDelay = (float)DelayBeforeLoop.Value;
                    }
                }
                else
                {
                    if(DelayBeforePlay != null && DelayBeforePlay.IsEnabled)
                    {
                        playDelay = (float)DelayBeforePlay.Value;
                    }
                }

                // Zero or negative delays start at once: a loop delay of -2 plays immediately,
                // while 0.5 calls PlayDelayed(0.5), measured in seconds.
                if(playDelay > 0)
                {
                    audioSample.AudioSource.PlayDelayed(playDelay);
                }
                else
                {
                    audioSample.AudioSource.Play();
                }
            }
            else
            {
                // Without a valid AudioSource nothing can play, so the failure is logged and the
                // sample is told to stop.
                Log.Audio.LogErrorFormat("AudioSample {0} stopped because AudioSourceValid={1} ", audioSample.Name, audioSample.AudioSourceValid);
                audioSample.Stop();
            }
        }
    }
}
