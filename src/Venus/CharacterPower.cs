/*
 * Builds a character's powers for a run from its owned level and fires them on request.
 * PreRunSetup clears the previous powers, reads the level from the inventory, adds each power
 * config for that level to the PowerSystem as a colored power, and makes the first one primary.
 * ActivatePowers checks several gates before triggering the PowerSystem's double tap, and plays
 * the power-up animation only when that trigger succeeds.
 */
using NORLAFEN.Common;
using NORLAFEN.RunnerCore.Powers;
using System.Collections.Generic;
using UnityEngine;


namespace NORLAFEN.Venus
{
    public class CharacterPower : MonoBehaviour
    {
        [SerializeField]
        Transform _petEffectSourceTransform;

        [SerializeField]
        PowerSystem _powerSystem;

        [SerializeField]
        CharacterGraphicsController _graphicsController;

        [SerializeField]
        CharacterInventorySystem _characterInventorySystem;

        [SerializeField]
        BoolVariable _characterIsAlive;

        Power _primaryPower;
        List<Power> _activePowers = new List<Power>();

        public CharacterConfig SelectedCharacterConfig { get; private set; }
        public Power PrimaryPower { get { return _primaryPower; } }
        public List<Power> ActivePowers { get { return _activePowers; } }

        public bool HasActivePower { get { return _activePowers.Count > 0; } }

        public void PreRunSetup(CharacterConfig config)
        {
            _primaryPower = null;
            _activePowers.Clear();

            SelectedCharacterConfig = config;

            // Falls back to level 0, with a warning, when the inventory has no entry for this
            // character.
            int level = 0;
            var ownedCharacter = _characterInventorySystem.GetOwnedCharacter(config.ID);
            if (ownedCharacter.HasValue)
            {
                level = ownedCharacter.Value.Level;
            }
            else
            {
                Debug.LogWarningFormat("Unable to retrieve OwnedCharacter for ID: {0}. Using default powerlevel of '{1}'", config.ID, level);
            }

            if (SelectedCharacterConfig.PowerUpgrades != null)
            {
                var powerLevels = SelectedCharacterConfig.PowerUpgrades.GetPowersForLevel(level);
                if (powerLevels.Count > 0)
                {
                    foreach (var powerConfig in powerLevels)
                    {
                        var power = ColoredPowerUtils.AddColoredPowerup(_powerSystem, powerConfig, config.PowerColor, _petEffectSourceTransform);
                        _activePowers.Add(power);
                    }
                    // The primary power is the first config returned for the level. It stays null
                    // when there are no upgrades or no powers for that level.
                    _primaryPower = _activePowers[0];
                }
            }
        }

        public bool ActivatePowers()
        {
            // Gates are checked in order. Only the primary power's status is tested, even when
            // several powers are active.
            if (SelectedCharacterConfig == null) return false;

            if (!_characterIsAlive.Value) return false;

            if (!HasActivePower) return false;

            if (PrimaryPower.Status != Power.StatusType.Inactive) return false;

            var activated = _powerSystem.TriggerDoubleTap();

            if (activated)
            {
                _graphicsController.Anim_PowerUp();
            }

            return activated;
        }

        /// <summary>
        /// Discards the result so it can be bound where a method returning void is expected.
        /// </summary>
        public void ActivatePowerIfAble()
        {
            ActivatePowers();
        }
    }
}
