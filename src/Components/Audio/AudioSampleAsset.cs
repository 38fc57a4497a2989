/*
 * ScriptableObject describing one AudioClip and how to play it: an in-point, play and stop
 * settings, and volume and pitch envelopes. OnChanged rederives the durations and clamps the
 * envelope values whenever the clip or the settings change. The runtime AudioSample reads Start,
 * Envelopes, the settings and the durations from it. A change in clip length triggers SoftReset,
 * which restores default settings and rebuilds the envelopes.
 */
using NORLAFEN.Components.Audio.AudioAssetData;
using NORLAFEN.Components.Audio.Settings;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.Attributes;
using NORLAFEN.Components.Utilities.Exceptions;
using UnityEngine;

namespace NORLAFEN.Components.Audio
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New AudioSampleAsset", menuName = "NORLAFEN Tools/Audio/Create AudioSampleAsset", order = 5550)]
    public class AudioSampleAsset : AudioAsset
    {
        #region Static Methods
        /// <summary>
        /// Builds an in-memory asset around a clip and validates it, so the durations are derived
        /// before it is returned.
        /// </summary>
        public static AudioSampleAsset CreateAudioSampleAsset(AudioClip audioClip)
        {
            AudioSampleAsset results = ScriptableObject.CreateInstance<AudioSampleAsset>();
            results.AudioClip = audioClip;
            results.OnValidate();

            return results;
        }
        #endregion // Static Methods

        #region Contants
        private const string MenuName = "AudioSampleAsset";
        #endregion // Constants

        #region Properties and Fields
        [SerializeField, Tooltip("The core Unity container for imported audio data. Used by an AudioSource to play sounds."), HideInInspector]
        private AudioClip _audioClip;
        [SerializeField, Tooltip("Marks the in-point of the AudioClip. Nothing before this point will be heard. The default is 0, meaning that all the AudioClip will be heard."), Range(0, 1)]
        private float _start;
        [SerializeField, Tooltip("Stores overrides used strictly by AudioPlayable.Play() to affect the audible experience."), Header("Settings")]
        private PlayAudioSettings _playAudioSettings = new PlayAudioSettings();
        [SerializeField, Tooltip("Stores overrides used strictly by AudioPlayable.Stop() to affect the audible experience.")]
        private StopAudioSettings _stopAudioSettings = new StopAudioSettings();
        /// <summary>
        /// Stays -1 until OnChanged derives it from a clip.
        /// </summary>
        [SerializeField, Tooltip("Marks the out-point of the AudioClip. Nothing after this point will be heard. The default is AudioClip.length, meaning that all of the AudioClip will be heard."), InspectorReadOnly]
        private float _end = -1;
        [SerializeField, Tooltip("Wrapper for the Envelope instances of Volume and Pitch.")]
        private Envelopes _envelopes = new Envelopes();
        #endregion // Properties and Fields

        #region Unity Messages and Overridables
        public override void Reset()
        {
            base.Reset();

            SoftReset();
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public override void OnChanged()
        {
            _playAudioSettings.OnChanged();
            _stopAudioSettings.OnChanged();

            // Without a clip, every derived duration is marked -1.
            if (_audioClip == null)
            {
                _durationOriginal = -1;
                _durationPitched = -1;
                _durationEnvelope = -1;
                _metaLoopPoint = -1;
                _duration = -1;
            }
            else
            {
                //The AudioClip may change at runtime, so the durations are redetermined
                float durationNew = (_audioClip != null) ? _audioClip.length : -1;

                // Storing the new length first means a repeat call with the same clip skips the
                // reset, so edits to the settings survive.
                if (_durationOriginal != durationNew)
                {
                    _durationOriginal = durationNew;
                    SoftReset();
                }

                // For example, a 4s clip at pitch 2 lasts 2s.
                _durationPitched = _audioClip.length / _playAudioSettings.Pitch;

                // The in-point can never pass the clip length.
                _start = Mathf.Clamp(_start, 0, _durationOriginal);

                if (_envelopes != null)
                {
                    if (_envelopes.Volume != null)
                    {
                        // Volume runs between 0 and the play volume, with the maximum pinned to
                        // it. Attack fits in the pitched duration, and decay fits in whatever
                        // attack leaves. For example, with a duration of 2, an attack of 1.5 and a
                        // decay of 1, the decay becomes 0.5.
                        _envelopes.Volume.MinValue = Mathf.Clamp(_envelopes.Volume.MinValue, 0, _playAudioSettings.Volume);
                        _envelopes.Volume.MaxValue = _playAudioSettings.Volume;

                        _envelopes.Volume.Attack = Mathf.Clamp(_envelopes.Volume.Attack, 0, _durationPitched);
                        _envelopes.Volume.Decay = Mathf.Clamp(_envelopes.Volume.Decay, 0, _durationPitched - _envelopes.Volume.Attack);

                        // The envelope gets the length that remains after the in-point.
                        _envelopes.Volume.OnChanged(_durationPitched - _start, 0, 0, 0);
                    }

                    if (_envelopes.Pitch != null)
                    {
                        // The pitch floor of 0.1 matches the minimum that
                        // AudioSample.PitchCalculated enforces.
                        _envelopes.Pitch.MinValue = Mathf.Clamp(_envelopes.Pitch.MinValue, 0.1f, _playAudioSettings.Pitch);
                        _envelopes.Pitch.MaxValue = _playAudioSettings.Pitch;

                        _envelopes.Pitch.Attack = Mathf.Clamp(_envelopes.Pitch.Attack, 0, _durationPitched);
                        _envelopes.Pitch.Decay = Mathf.Clamp(_envelopes.Pitch.Decay, 0, _durationPitched - _envelopes.Pitch.Attack);

                        _envelopes.Pitch.OnChanged(_durationPitched - _start, 0, 0, 0);
                    }

                    // The volume envelope's length becomes Duration only when envelopes are
                    // enabled; otherwise Duration is the full pitched length.
                    _durationEnvelope = _envelopes.Volume.Duration;

                    if (_envelopes.IsEnabled)
                    {
                        _duration = _durationEnvelope;
                    }
                    else
                    {
                        _duration = _durationPitched;
                    }
                }

                //Derive others
                _end = _durationPitched - (_start + _envelopes.Volume.Duration);
            }

            _envelopes.OnChanged();

            // AudioSample.SetTimeCurrent clamps to this point while prefinishing, so the loop
            // delay can elapse before the next pass.
            if (PlayAudioSettings.DelayBeforeLoop.IsEnabled)
            {
                _settingsLoopPoint = Duration + PlayAudioSettings.DelayBeforeLoop.Value;
            }
            else
            {
                _settingsLoopPoint = Duration;
            }
       
            base.OnChanged();
        }
        #endregion // Unity Messages and Overridables

        #region Properties
        public float Start
        {
            get
            {
                return _start;
            }
        }

        public float End
        {
            get
            {
                return _end;
            }
        }

        public IPlayAudioSettings PlayAudioSettings
        {
            get
            {
                return _playAudioSettings;
            }
        }

        public IStopAudioSettings StopAudioSettings
        {
            get
            {
                return _stopAudioSettings;
            }
        }

        public bool HasAudioClip
        {
            get
            {
                return AudioClip != null;
            }
        }

        public AudioClip AudioClip
        {
            get
            {
                return _audioClip;
            }
            private set
            {
                _audioClip = value;

                OnValidate();
            }
        }

        public Envelopes Envelopes
        {
            get
            {
                return _envelopes;
            }
        }

        /// <summary>
        /// Never gives false and Always gives true; any other InterruptType throws.
        /// </summary>
        public override bool IsInterruptible
        {
            get
            {
                bool results = false;
                switch (PlayAudioSettings.InterruptType)
                {
                    case InterruptType.Never:
                        {
                            //Nothing
                        }
                        break;
                    case InterruptType.Always:
                        {
                            results = true;
                        }
                        break;
                    default:
                        {
                            SwitchDefaultException.Throw(PlayAudioSettings.InterruptType);
                        }
                        break;
                }

                return results;
            }
        }

        public override int AudioSourceCountRequired
        {
            get
            {
                return 1;
            }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Resets the settings, then the in-point and out-point, then rebuilds the envelopes with
        /// validation, then runs the base reset.
        /// </summary>
        public override void SoftReset()
        {
            _playAudioSettings.SoftReset();
            _stopAudioSettings.SoftReset();

            _start = 0;
            _end = -1;

            ResetEnvelopes(true, false);

            base.SoftReset();
        }

        /// <summary>
        /// Validating first makes _durationPitched reflect the current clip before Hold is sized.
        /// Volume defaults to a 0.01s rise from silence and a 0.1s fall, with Hold from GetMaxHold
        /// over the length after Start. Pitch defaults to a flat shape from 1 to the play pitch
        /// with no attack or decay. The second validation clamps the result.
        /// </summary>
        public void ResetEnvelopes(bool willOnValidate, bool willEnable)
        {
            if (willOnValidate)
            {
                OnValidate();
            }

            _envelopes.Volume.MinValue = 0;
            _envelopes.Volume.MaxValue = _playAudioSettings.Volume;
            _envelopes.Volume.Attack = 0.01f;
            _envelopes.Volume.Decay = 0.1f;
            _envelopes.Volume.Hold = _envelopes.Volume.GetMaxHold(_durationPitched - _start);

            _envelopes.Pitch.MinValue = 1;
            _envelopes.Pitch.MaxValue = _playAudioSettings.Pitch;
            _envelopes.Pitch.Attack = 0;
            _envelopes.Pitch.Decay = 0;
            _envelopes.Pitch.Hold = _envelopes.Pitch.GetMaxHold(_durationPitched - _start);

            _envelopes.IsEnabled = willEnable;

            if (willOnValidate)
            {
                OnValidate();
            }
        }

        public override string ToString()
        {
            ToStringObject results = new ToStringObject(this, true);

            results.AddMember("AudioClip", _audioClip.name);

            return results.ToString();
        }
        #endregion // Methods
    }
}
