/*
 * Plays pickup sounds through the shared pickup audio system: a sample matched to the entity's
 * current color when a character enters, and an optional sample when the entity's growth tier
 * changes.
 */
using NORLAFEN.Components.Audio;
using NORLAFEN.RunnerCore.Character;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class PickupAudio : MonoBehaviour
    {
        [System.Serializable]
        struct ColorSamples
        {
            public ColorType Color;
            public AudioSampleAsset SampleAsset;
        }

        [SerializeField] private PickupAudioSystem _pickupAudioSystem = null;
        [SerializeField] private ColoredEntity _coloredEntity = null;
        [SerializeField] private CharacterTrigger _characterTrigger = null;
        [SerializeField] private GrowableEntity _growable = null;
        [SerializeField] private AudioSampleAsset _tierChangedSampleAsset = null;
        [SerializeField] private ColorSamples[] _samples = null;

        /// <summary>
        /// Stays null until the first color change, so entries before that make no sound.
        /// </summary>
        private AudioSampleAsset _currentAudioSampleAsset = null;

        private void Awake()
        {
            _characterTrigger.OnCharacterEnter.AddListener(CharacterTrigger_OnCharacterEnter);
            _coloredEntity.OnColorChanged.AddListener(ColoredEntity_OnColorChanged);

            // Growth is optional; without it tier changes are not listened to.
            if (_growable != null)
            {
                _growable.OnTierChanged.AddListener(GrowableEntity_OnTierChanged);
            }
        }

        private void ColoredEntity_OnColorChanged(ColoredEntity.ColorChangedEventArgs args)
        {
            // Every entry is checked: if several share a color the last one wins, and if none
            // match the previous sample is kept.
            foreach (var sample in _samples)
            {
                if (_coloredEntity.AssignedColor == sample.Color)
                {
                    _currentAudioSampleAsset = sample.SampleAsset;
                }
            }
        }

        private void CharacterTrigger_OnCharacterEnter(CharacterMotor motor)
        {
            if (_currentAudioSampleAsset != null)
            {
                _pickupAudioSystem.Play(_currentAudioSampleAsset);
            }
        }

        private void GrowableEntity_OnTierChanged(GrowableEntity.TierChangedEventArgs arg0)
        {
            // The tier sound is optional and skipped when unassigned.
            if (_tierChangedSampleAsset != null)
            {
                _pickupAudioSystem.Play(_tierChangedSampleAsset);
            } 
        }
    }
}
