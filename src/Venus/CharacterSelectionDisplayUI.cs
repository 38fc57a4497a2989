/*
 * Fills one character entry in a selection list from an OwnedCharacter, showing its name, energy
 * cost, formatted level and optional icon, and exposes the toggle so callers can read the
 * selection state and the character's ID.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
    public class CharacterSelectionDisplayUI : MonoBehaviour
    {
        [SerializeField]
        private Image _characterIconImage;

        [SerializeField]
        private TextMeshProUGUI _nameText;

        [SerializeField]
        private TextMeshProUGUI _costText;

        [SerializeField]
        private Toggle _toggleButton;

        [SerializeField]
        private TextMeshProUGUI _levelText;

        [SerializeField]
        private string _levelTextFormat = "Level {0}";

        OwnedCharacter _character;

        /// <summary>
        /// Setup must run before CharacterID is read, because that property dereferences the
        /// character stored here.
        /// </summary>
        public void Setup(OwnedCharacter character)
        {
            _character = character;

            _nameText.SetText(_character.Config.PrettyName);
            _costText.SetText(_character.Config.EnergyCost.ToString());
            _levelText.SetText(string.Format(_levelTextFormat, _character.Level));
            
            // Without a sprite, the icon object is hidden rather than showing an empty Image, and
            // the sprite is only assigned when one exists.
            var hasIcon = character.Config.IconSprite != null;
            _characterIconImage.gameObject.SetActive(hasIcon);

            if (hasIcon)
            {
                _characterIconImage.sprite = character.Config.IconSprite;
            }
        }

        public Toggle Toggle => _toggleButton;
        public bool IsSelected => _toggleButton.isOn;
        public string CharacterID => _character.ID;
    }
}
