/*
 * Shows the player's energy as "current / max", a fill bar, and a countdown to the next recharge
 * inside a Slice. Awake resolves the parent Slice and hooks its show, per-update and hide events.
 * On show it starts listening to the energy IntVariable, writes the current value and updates the
 * bar at once. Each slice update recomputes the timer and the fill, and hide stops the listening.
 * The label takes the current value from the event but the maximum from EnergySystem.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace NORLAFEN.Venus
{
    public class EnergyDisplayUI : MonoBehaviour
    {
        [SerializeField] private Slice _parentSlice;

        [SerializeField, Header("Events and Variables")] private IntVariable _energyVariable;

        [SerializeField, Header("Systems")] private EnergySystem _energySystem;

        [SerializeField, Header("Controls")] private TextMeshProUGUI _amountLabel;
        [SerializeField] private ProgressBar _energyProgressBar;
        [SerializeField] private TextMeshProUGUI _timerLabel;
        [SerializeField] private GameObject _timerElements;


        // ========== Unity Callbacks ========================================


        private void Awake()
        {
            // When the inspector reference is empty, ancestors are searched instead. If none is
            // found the display is disabled, because the three subscriptions below need a slice.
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
            _parentSlice.OnUpdateSlice += Slice_OnUpdateSlice;
            _parentSlice.OnHide += Slice_OnHide;
        }

        #region Event Listeners


        private void Slice_OnPrepareShow()
        {
            if (_energyVariable != null)
            {
                // Nothing is removed before this add, so this relies on Slice_OnHide detaching the
                // listener between two shows.
                _energyVariable.OnChanged.AddListener(CurrencyVariable_OnChanged);
            }
            CurrencyVariable_OnChanged(_energySystem.CurrentEnergy);

            // Passing true makes UpdateDisplay call UpdateVisuals(true) on the bar right after its
            // value is set.
            UpdateDisplay(true);
        }

        private void Slice_OnUpdateSlice()
        {
            UpdateDisplay();
        }

        private void Slice_OnHide()
        {
            if (_energyVariable != null)
            {
                _energyVariable.OnChanged.RemoveListener(CurrencyVariable_OnChanged);
            }
        }


        private void CurrencyVariable_OnChanged(int value)
        {
            // A value of 3 with a maximum of 5 shows "3 / 5".
            _amountLabel.text = string.Format("{0} / {1}", value, _energySystem.EnergyMaxRechargeValue);
        }


        private void UpdateDisplay(bool immediate = false)
        {
            TimeSpan ts = _energySystem.TimeToNextEnergyRecharge();

            // Format and display the TimeSpan value.
            TimeSpan subset = new TimeSpan(ts.Hours, ts.Minutes, ts.Seconds);
            // The timer is shown only while energy is below the maximum, and it is hidden at or
            // above it.
            _timerElements.SetActive(_energySystem.CurrentEnergy < _energySystem.EnergyMaxRechargeValue);
            // The TimeSpan rebuilt above drops days and fractions of a second. With the g format,
            // 1 minute 5 seconds prints as 0:01:05.
            _timerLabel.text = string.Format("{0:g}", subset);

            // The ratio is clamped to 0..1, so 3 of 5 gives 0.6 and 7 of 5 gives 1.
            float fillValue = Mathf.Clamp01((float)_energySystem.CurrentEnergy / (float)_energySystem.EnergyMaxRechargeValue);
            _energyProgressBar.Value = fillValue;
            if (immediate)
            {
                _energyProgressBar.UpdateVisuals(true);
            }
        }
        #endregion
    }
}
