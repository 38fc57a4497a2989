/*
 * Plays one sample each time a character enters the assigned trigger. The playable is created once
 * in Awake on the assigned location and reused for every entry, so overlapping entries replay the
 * same playable.
 */
using NORLAFEN.Components.Audio;
using NORLAFEN.RunnerCore.Character;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class CharacterTriggerAudio : MonoBehaviour
    {
        [SerializeField] private TriggerBase _characterTrigger = null;
        [SerializeField] private AudioSampleAsset _sampleAsset = null;
        [SerializeField] private AudioLocation _location = null;

        private AudioPlayable _audioPlayable = null;

        private void Awake()
        {
            _characterTrigger.OnCharacterEnter.AddListener(CharacterTrigger_OnCharacterEnter);
            _audioPlayable = _location.CreateNewAudioPlayable(_sampleAsset);
        }

        private void CharacterTrigger_OnCharacterEnter(CharacterMotor motor)
        {
            _audioPlayable.Play();
        }
    }
}
