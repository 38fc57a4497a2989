/*
 * Makes the main character's stumble invincible while the power is active, adding this effect as
 * an owner on activation and removing the same owner on deactivation.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class InvincibilityPowerEffect : RunnerCore.Powers.PowerEffect
    {
        [SerializeField] private MainCharacterSystem _mainCharacter;

        public override void OnActivated()
        {
            _mainCharacter.MainCharacter.Stumble.AddInvincibilityOwner(this);
        }

        public override void OnDeactivated()
        {
            _mainCharacter.MainCharacter.Stumble.RemoveInvincibilityOwner(this);
        }
    }
}
