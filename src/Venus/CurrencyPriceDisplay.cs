/*
 * Shows a currency amount with its icon, coloring the text by whether the player can afford it.
 * The icon comes from the game data config for the value's currency type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace NORLAFEN.Venus
{
    public class CurrencyPriceDisplay : MonoBehaviour
    {
        [Header("Controls")]
        [SerializeField] private Image _currencyIconImage = null;
        [SerializeField] private TextMeshProUGUI _valueText = null;

        [Header("Systems")]
        [SerializeField] private GameDataSystem _gameDataSystem = null;

        [Header("Visuals")]
        [SerializeField] private Color _defaultTextColor = Color.white;
        [SerializeField] private Color _cantAffordTextColor = new Color(1.0f / 255.0f, 1.0f / 153.0f, 1.0f / 153.0f);

        public void SetValue(CurrencyValue value, bool canAfford = true)
        {
            _valueText.SetText(value.Amount.ToString());
            // canAfford defaults to true, so callers that omit it get the default color.
            _valueText.color = canAfford ? _defaultTextColor : _cantAffordTextColor;

            var currencyConfig = _gameDataSystem.Config.GetCurrencyConfig(value.Type);
            // With no config for the type, the icon keeps whatever sprite it had before.
            if (currencyConfig != null)
            {
                _currencyIconImage.sprite = currencyConfig.IconSprite;
            }
        }

        private void Reset()
        {
            // The editor Reset restores the can't-afford color to the same value as the field
            // initializer.
            _cantAffordTextColor = new Color(1.0f / 255.0f, 1.0f / 153.0f, 1.0f / 153.0f);
        }
    }
}
