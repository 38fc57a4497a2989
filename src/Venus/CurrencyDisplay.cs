/*
 * Shows the balance and icon of one configured currency inside a Slice and keeps the number
 * current while the slice is shown. Awake checks the configured type, finds the parent Slice and
 * hooks its show and hide events. Each show calls SetCurrencyType, which moves the change listener
 * onto the chosen currency's IntVariable, sets the icon and writes the current balance. Hide
 * detaches that listener. SetCurrencyType can also be called from outside to switch currencies at
 * runtime.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using NORLAFEN.Components.UI;
using NORLAFEN.Common;


namespace NORLAFEN.Venus
{
    public class CurrencyDisplay : MonoBehaviour
    {
        [SerializeField, Header("Systems")] private Slice _parentSlice;
        [SerializeField] private CurrencySystem _currencySystem;

        [SerializeField, Header("Config")] private CurrencyType _currencyTypeToDisplay;

        [SerializeField, Header("Controls")] private TextMeshProUGUI _amountLabel;
        [SerializeField] private Image _currencyIcon;

        private CurrencyConfig _currencyConfig;
        private IntVariable _currencyVariable;

        // ========== Unity Callbacks ========================================


        private void Awake()
        {
            // None has no config to look up, so the object is disabled and Awake returns before
            // subscribing to any slice events.
            if (_currencyTypeToDisplay == CurrencyType.None)
            {
                Debug.LogError("Unable to display anything for CurrencyType None!", gameObject);
                gameObject.SetActive(false);
                return;
            }

            
            // When the inspector reference is empty, ancestors are searched instead. If none is
            // found the display is disabled, because the subscriptions below need a slice.
            if (_parentSlice == null)
            {
                _parentSlice = GetComponentInParent<Slice>();
                if (_parentSlice != null)
                {
                    Debug.LogWarning("Missing reference to parent Slice on this CurrencyDisplay, but fixed it. Manually set up the reference to save performance", gameObject);
                }
                else
                {
                    Debug.LogError("Unable to find a parent Slice for this display, should never happen! Disabling the display.", gameObject);
                    gameObject.SetActive(false);
                    return;
                }
            }
            _parentSlice.OnPrepareShow += Slice_OnPrepareShow;
            _parentSlice.OnHide += Slice_OnHide;
        }


        // ======= Event Listeners ===========================================


        private void Slice_OnPrepareShow()
        {
            SetCurrencyType(_currencyTypeToDisplay);
        }

        private void Slice_OnHide()
        {
            if (_currencyVariable != null)
            {
                _currencyVariable.OnChanged.RemoveListener(CurrencyVariable_OnChanged);
            }
        }

        /// <summary>
        /// The raw integer is shown, so a balance of 250 prints "250".
        /// </summary>
        private void CurrencyVariable_OnChanged(int value)
        {
            _amountLabel.text = string.Format("{0}", value);
        }


        // ========== Callable Methods ==========================================


        public void SetCurrencyType(CurrencyType type)
        {
            // The listener is detached first so it is not attached twice when show fires again or
            // the type changes, since the old variable may differ from the new one.
            if (_currencyVariable != null)
            {
                _currencyVariable.OnChanged.RemoveListener(CurrencyVariable_OnChanged);
            }

            // For None the old listener is already gone, and the label and icon keep their last
            // values.
            if (type == CurrencyType.None)
            {
                return;
            }

            _currencyConfig = _currencySystem.GetCurrencyConfig(type);
            _currencyVariable = _currencyConfig.CurrencyVariable;
            _currencyIcon.sprite = _currencyConfig.IconSprite;
            
            if (_currencyVariable != null)
            {
                _currencyVariable.OnChanged.AddListener(CurrencyVariable_OnChanged);
            }
            // The label is filled from CurrencySystem at once so it is correct before any change
            // event fires, and it is filled even when the config has no variable.
            CurrencyVariable_OnChanged(_currencySystem.GetBalance(type));
        }
	}
}
