/*
 * Grants double jump while active by registering this effect as an owner on the main character's
 * motor and removing it on deactivation.
 */
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class DoubleJumpPowerEffect : PowerEffect
    {
        [SerializeField] private MainCharacterSystem _mainCharacterSystem = null;

        public override void OnActivated()
        {
            _mainCharacterSystem.MainCharacter.Motor.AddDoubleJumpOwner(this);
        }

        public override void OnDeactivated()
        {
            _mainCharacterSystem.MainCharacter.Motor.RemoveDoubleJumpOwner(this);
        }
    }
}
