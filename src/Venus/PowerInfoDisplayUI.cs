/*
 * Fills a small panel with a power's base duration, base cooldown and recharging icon, and hides
 * the panel when no config is given.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using NORLAFEN.RunnerCore.Powers;

namespace NORLAFEN.Venus
{
    public class PowerInfoDisplayUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _durationLabel;
        [SerializeField] private TextMeshProUGUI _cooldownLabel;

        [SerializeField] private Image _icon;


        public void Refresh(PowerConfig config)
        {
            // A null config hides the object and returns before any label is touched.
            gameObject.SetActive(config != null);

            if (config == null) return;

            _durationLabel.text = config.BaseDuration.ToString();
            _cooldownLabel.text = config.BaseCooldown.ToString();
            _icon.sprite = config.RechargingIconSprite;
        }

    }
}
