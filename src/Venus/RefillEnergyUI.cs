/*
 * Drives the energy refill view: it shows the refill price and the current energy. It offers
 * either a refill button or a shop button, depending on whether the player can afford the price.
 * UpdateDisplay recomputes this on show and after each shop or spend promise settles, so the
 * visible button follows the balance. A refill spends the configured cost, refills energy and
 * navigates back; when a refill isn't allowed, it shows the energy-full popup and goes back after
 * it.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using TMPro;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Includes Currency display, interactions with IAP, Refill calc and UI
    /// </summary>
    public class RefillEnergyUI : MonoBehaviour
    {
        [Header("Systems")]
        [SerializeField]
        private GameDataSystem _gameDataSystem;

        [SerializeField]
        private PurchaseHelperSystem _purchaseHelperSystem;

        [SerializeField]
        private EnergySystem _energySystem;

        [SerializeField]
        private CurrencySystem _currencySystem;

        [SerializeField]
        private ConfirmationPopupSystem _confirmationPopupSystem;
        [SerializeField]
        private AccountSystem _accountSystem;

        [Header("Controls")]
        [SerializeField]
        private Slice _slice;

        [SerializeField]
        private NORLAFENButton _refillButton;

        [SerializeField]
        private NORLAFENButton _shopButton;

        [SerializeField]
        private CurrencyPriceDisplay _priceDisplay;

        [SerializeField]
        private TextMeshProUGUI _energyAmountLabel;

        [Header("Strings")]
        [SerializeField]
        private string _popupEnergyFullHeader = "Energy FULL";

        [SerializeField]
        private string _popupEnergyFullMessage = "You are already at max energy";

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _refillButton.OnClick.AddListener(RefillButton_OnClick);
            _shopButton.OnClick.AddListener(ShopButton_OnClick);
        }

        private void Slice_OnPrepareShow()
        {
            UpdateDisplay();
        }

        /// <summary>
        /// Exactly one of the two buttons is active: refill when the price is affordable, shop
        /// otherwise.
        /// </summary>
        private void UpdateDisplay()
        {
            CurrencyValue refillPrice = _gameDataSystem.Config.EnergyRefillCost;
            bool canAfford = _currencySystem.CanAfford(refillPrice);

            _priceDisplay.SetValue(refillPrice, canAfford);
            _energyAmountLabel.text = string.Format("{0}", _accountSystem.Player.Energy);

            _shopButton.gameObject.SetActive(!canAfford);
            _refillButton.gameObject.SetActive(canAfford);
        }

        private void ShopButton_OnClick()
        {
            // The display is recomputed after the store promise settles, resolved or not, so a
            // top-up can swap the shop button for the refill button.
            _purchaseHelperSystem.OpenStoreForCurrency(_gameDataSystem.Config.EnergyRefillCost).Then//
            (
                promise =>
                {
                    UpdateDisplay();
                }
            );
        }

        private void RefillButton_OnClick()
        {
            if (_energySystem.CanBuyEnergyRefill)
            {
                _purchaseHelperSystem.SpendWithErrorFallback(_gameDataSystem.Config.EnergyRefillCost,
                	"Are you sure you want to purchase an energy refill?").Then//
                (
                    promise =>
                    {
                        // Energy is refilled and the view closed only on a resolved spend. On
                        // rejection the view stays open and the display is refreshed.
                        if (promise.Resolved)
                        {
                            _energySystem.Refill();
                            UIManager.Instance.NavigationManager.GoBack();
                        }
                        UpdateDisplay();
                    }
                );
            }
            else
            {
                // Navigating back waits for the popup's result, whatever that result is.
                _confirmationPopupSystem.ShowPopup(//
                    FullConfirmationContext.PopupType.Ok,
                	_popupEnergyFullHeader,
                	_popupEnergyFullMessage).Then//
                (
                	result =>
                	{
                		UIManager.Instance.NavigationManager.GoBack();
                	}
                );
            }
        }
    }
}
