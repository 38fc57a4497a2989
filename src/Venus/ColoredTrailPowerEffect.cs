/*
 * Activation copies the power's color to the main character's hoop color. While that color is not
 * None, each update sets the power's elapsed time from the character's hoop timer, so the power's
 * duration follows the hoop timer.
 */
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class ColoredTrailPowerEffect : PowerEffect
    {
        [SerializeField] private MainCharacterSystem _mainCharacterSystem = null;
        
        private CharacterInfo _character;
        private PowerColoringContext _color;

        public override void OnActivated()
        {
            _character = _mainCharacterSystem.MainCharacter;
            _color = Owner.Context.Get<PowerColoringContext>();
            _character.Score.HoopColor = _color.AssignedColor;
        }

        public override void OnUpdated()
        {
            if (_character.Score.HoopColor != ColorType.None)
            {
                Owner.UpdateElapsedTime(_character.Score.HoopTimer);
            }
        }
    }
}
