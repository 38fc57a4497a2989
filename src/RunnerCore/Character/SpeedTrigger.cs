/*
 * Subscribes to a CharacterTrigger in Awake, so each character entering it receives the configured
 * additive and multiplicative speed boost; the multiplier defaults to 1.
 */
namespace NORLAFEN.RunnerCore.Character
{
    using UnityEngine;

    public class SpeedTrigger : MonoBehaviour
    {
        [SerializeField]
        private CharacterTrigger _trigger;

        [SerializeField]
        private float _additiveAmount;

        [SerializeField]
        private float _multiplerAmount = 1f;

        private void Awake()
        {
            // _trigger must be assigned in the inspector before Awake runs.
            _trigger.OnCharacterEnter.AddListener(Trigger_OnCharacterEnter);
        }

        private void Trigger_OnCharacterEnter(CharacterMotor motor)
        {
            motor.AddSpeedBoost(_additiveAmount, _multiplerAmount);
        }
    }
}
