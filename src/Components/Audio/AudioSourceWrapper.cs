/*
 * Wraps one AudioSource with a usage flag and a lockable mixer-group output, so an owner can track
 * whether the source is taken and keep its routing from being changed. A new wrapper starts unused
 * and unlocked, with the source's output group cleared.
 */
using NORLAFEN.Components.Logging;
using UnityEngine;

namespace NORLAFEN.Components.Audio
{
    public class AudioSourceWrapper
    {
        #region Constructors
        public AudioSourceWrapper(AudioSource audioSource)
        {
            _audioSource = audioSource;
            // The lock auto-property already defaults to false at this point, so this assignment
            // does reach the source and clears its output group.
            AudioMixerGroup = null;
            AudioMixerGroupIsLocked = false;
            IsUsed = false;
        }
        #endregion // Constructors

        #region Properties and Fields
        private AudioSource _audioSource;

        private bool _isUsed;
        #region Properties
        public AudioSource AudioSource
        {
            get
            {
                return _audioSource;
            }
        }

        public bool IsUsed
        {
            get
            {
                return _isUsed;
            }
            set
            {
                _isUsed = value;
            }
        }
        #endregion // Properties

        #region Methods
        public UnityEngine.Audio.AudioMixerGroup AudioMixerGroup
        {
            get
            {
                return _audioSource.outputAudioMixerGroup;
            }
            set
            {
                // When locked, the value is dropped and an error logged. Otherwise the source is
                // written only when the group actually differs.
                if (!AudioMixerGroupIsLocked)
                {
                    if (_audioSource.outputAudioMixerGroup != value)
                    {
                        _audioSource.outputAudioMixerGroup = value;
                    }
                }
                else
                {
                    Log.Audio.LogErrorFormat("{0}.AudioMixerGroup cannot be set. Check 'if(AudioMixerGroupIsLocked)' beforehand.", this, AudioMixerGroupIsLocked);
                }
            }
        }

        public bool AudioMixerGroupIsLocked
        {
            get;
            set;
        }
        #endregion // Methods
        #endregion // Properties and Fields
    }
}
