using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// One reward in a rewards popup: its amount and icon.
    /// </summary>
    public class RewardPopupWidget : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _amountLabel;
        [SerializeField] private Image _icon;

        public void Configure(string amount, Sprite icon)
        {
            _amountLabel.text = amount;
            _icon.sprite = icon;
        }
    }
}
