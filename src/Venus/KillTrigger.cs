/*
 * When a character enters the linked trigger, kills it with the configured death cause and the
 * optional entity.
 */
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Character;


namespace NORLAFEN.Venus
{
    public class KillTrigger : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        CharacterTrigger _trigger;

        [UnityEngine.SerializeField]
        DeathCauseType _deathCauseType;

        [UnityEngine.SerializeField]
        EntityController _entityOrNull;
        

        void Awake()
        {
            _trigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
        }

        private void Trigger_OnCharacterEnter(CharacterMotor motor)
        {
            // Expects a CharacterInfo on the same GameObject as the motor.
            var characterInfo = motor.GetComponent<CharacterInfo>();
            characterInfo.Stumble.Kill(new DeathCause(_deathCauseType, _entityOrNull));
        }
    }
}
