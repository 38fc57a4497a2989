/*
 * Connects three mute toggles and three volume sliders to an AudioMixerTrigger. Start subscribes
 * each widget so that user changes are written to the matching trigger property, which re-applies
 * the mixer. It then copies the trigger's current values back into the widgets, and OnValidate
 * labels the toggles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Components.Audio.Components
{
    public class AudioMixerTriggerUI : MonoBehaviour
    {
        /// <summary>
        /// All seven references must be set, because Start and OnValidate use them without checks.
        /// </summary>
        [SerializeField]
        private AudioMixerTrigger _audioMixerTrigger;

        [SerializeField]
        private Toggle _masterIsMutedToggle;

        [SerializeField]
        private Slider _masterVolumeSlider;

        [SerializeField]
        private Toggle _sfxIsMutedToggle;

        [SerializeField]
        private Slider _sfxVolumeSlider;

        [SerializeField]
        private Toggle _musicIsMutedToggle;

        [SerializeField]
        private Slider _musicVolumeSlider;

        //----------------------------------------------

        #region Lifecycle Methods

        protected void Start()
        {
            // The toggle state is passed through as the muted flag, so a checked toggle means
            // muted.
            _masterIsMutedToggle.onValueChanged.AddListener((isMuted) =>
            {
                _audioMixerTrigger.MasterIsMuted = isMuted;
            });

            _sfxIsMutedToggle.onValueChanged.AddListener((isMuted) =>
            {
                _audioMixerTrigger.SFXIsMuted = isMuted;
            });

            _musicIsMutedToggle.onValueChanged.AddListener((isMuted) =>
            {
                _audioMixerTrigger.MusicIsMuted = isMuted;
            });

            _masterVolumeSlider.onValueChanged.AddListener((value) =>
            {
                _audioMixerTrigger.MasterVolume = value;
            });

            _sfxVolumeSlider.onValueChanged.AddListener((value) =>
            {
                _audioMixerTrigger.SFXVolume = value;
            });

            _musicVolumeSlider.onValueChanged.AddListener((value) =>
            {
                _audioMixerTrigger.MusicVolume = value;
            });

            // Runs after the listeners are attached, so any widget whose value changes here also
            // fires its listener and writes the same value back to the trigger.
            Refresh();
        }

        protected void OnValidate()
        {
            // Each label is the first Text found under its toggle.
            _masterIsMutedToggle.GetComponentInChildren<Text>().text = "Master";
            _sfxIsMutedToggle.GetComponentInChildren<Text>().text = "SFX";
            _musicIsMutedToggle.GetComponentInChildren<Text>().text = "Music";
        }

        #endregion Lifecycle Methods

        //----------------------------------------------

        #region Assistant Methods

        private void Refresh()
        {
            _masterIsMutedToggle.isOn = _audioMixerTrigger.MasterIsMuted;
            _sfxIsMutedToggle.isOn = _audioMixerTrigger.SFXIsMuted;
            _musicIsMutedToggle.isOn = _audioMixerTrigger.MusicIsMuted;

            // The slider range is fixed to 0 to 1 to match the trigger's linear volume.
            _masterVolumeSlider.value = _audioMixerTrigger.MasterVolume;
            _masterVolumeSlider.minValue = 0f;
            _masterVolumeSlider.maxValue = 1f;

            _sfxVolumeSlider.value = _audioMixerTrigger.SFXVolume;
            _sfxVolumeSlider.minValue = 0f;
            _sfxVolumeSlider.maxValue = 1f;

            _musicVolumeSlider.value = _audioMixerTrigger.MusicVolume;
            _musicVolumeSlider.minValue = 0f;
            _musicVolumeSlider.maxValue = 1f;
        }
        #endregion Assistant Methods
    }
}
