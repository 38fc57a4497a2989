/*
 * When a character enters the linked trigger, makes it stumble with the configured death cause and
 * the optional entity.
 */
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class StumbleTrigger : MonoBehaviour
    {
        [SerializeField]
        CharacterTrigger _trigger;

        [SerializeField]
        DeathCauseType _deathCauseType;

        [SerializeField]
        EntityController _entityOrNull;

        void Awake()
        {
            _trigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
        }

        private void Trigger_OnCharacterEnter(CharacterMotor motor)
        {
            // Expects a CharacterInfo on the same GameObject as the motor.
            var characterInfo = motor.GetComponent<CharacterInfo>();
            characterInfo.Stumble.Stumble(new DeathCause(_deathCauseType, _entityOrNull));
        }
    }
}
