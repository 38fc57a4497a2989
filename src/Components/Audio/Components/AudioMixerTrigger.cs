/*
 * Applies mute flags and linear volumes for three groups to an AudioMixer through the exposed
 * parameters MasterVolume, SFXVolume and MusicVolume. Every property setter stores its value and
 * calls Refresh, which rewrites all three parameters; OnValidate does the same for inspector
 * edits. A muted group is sent the dB value of volume 0 while its stored volume stays untouched,
 * so unmuting restores the previous level.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace NORLAFEN.Components.Audio.Components
{
    public class AudioMixerTrigger : MonoBehaviour
    {
        /// <summary>
        /// Its exposed parameters must carry the names used in Refresh for SetFloat to take effect.
        /// </summary>
        [SerializeField]
        private AudioMixer _audioMixer;

        #region Mute

        [SerializeField]
        private bool _masterIsMuted;

        [SerializeField]
        private bool _sfxIsMuted;

        [SerializeField]
        private bool _musicIsMuted;

        #endregion Mute

        #region Volume

        /// <summary>
        /// Linear 0 to 1 volume. The Range attribute only limits the inspector; the setters pass on
        /// any value.
        /// </summary>
        [Range(0f, 1f), SerializeField]
        private float _masterVolume = 1f;

        [Range(0f, 1f), SerializeField]
        private float _sfxVolume = 1f;

        [Range(0f, 1f), SerializeField]
        private float _musicVolume = 1f;

        #endregion

        //----------------------------------------------

        #region Lifecycle Methods

        protected void Start()
        {
        }

        protected void OnValidate()
        {
            Refresh();
        }

        #endregion Lifecycle Methods

        /// <summary>
        /// Each group is converted on its own with AudioConstants.ConvertVolumeToDB, and muting
        /// uses 0 instead of the stored volume. Example: SFX muted at volume 0.6 sends
        /// ConvertVolumeToDB(0), and unmuting sends ConvertVolumeToDB(0.6) again.
        /// </summary>
        protected void Refresh()
        {
            if (MasterIsMuted)
            {
                _audioMixer.SetFloat("MasterVolume", AudioConstants.ConvertVolumeToDB(0f));
            }
            else
            {
                _audioMixer.SetFloat("MasterVolume", AudioConstants.ConvertVolumeToDB(_masterVolume));
            }

            if (SFXIsMuted)
            {
                _audioMixer.SetFloat("SFXVolume", AudioConstants.ConvertVolumeToDB(0f));
            }
            else
            {
                _audioMixer.SetFloat("SFXVolume", AudioConstants.ConvertVolumeToDB(_sfxVolume));
            }

            if (MusicIsMuted)
            {
                _audioMixer.SetFloat("MusicVolume", AudioConstants.ConvertVolumeToDB(0f));
            }
            else
            {
                _audioMixer.SetFloat("MusicVolume", AudioConstants.ConvertVolumeToDB(_musicVolume));
            }
        }

        #region Mute

        public bool MasterIsMuted
        {
            get { return _masterIsMuted; }
            // Setters don't compare with the old value, so every assignment re-applies all three
            // parameters.
            set
            {
                _masterIsMuted = value;
                Refresh();
            }
        }

        public bool SFXIsMuted
        {
            get { return _sfxIsMuted; }
            set
            {
                _sfxIsMuted = value;
                Refresh();
            }
        }

        public bool MusicIsMuted
        {
            get { return _musicIsMuted; }
            set
            {
                _musicIsMuted = value;
                Refresh();
            }
        }

        #endregion Mute

        #region Volume

        public float MasterVolume
        {
            get { return _masterVolume; }
            set
            {
                _masterVolume = value;
                Refresh();
            }
        }

        public float SFXVolume
        {
            get { return _sfxVolume; }
            set
            {
                _sfxVolume = value;
                Refresh();
            }
        }

        public float MusicVolume
        {
            get { return _musicVolume; }
            set
            {
                _musicVolume = value;
                Refresh();
            }
        }

        #endregion Volume
    }
}
