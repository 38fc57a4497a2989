/*
 * Handles the refill button. When the energy system allows a refill purchase, it navigates to the
 * refill view. Otherwise it shows a single-button popup with the serialized energy-full header and
 * message.
 */
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Goes to the RefillEnergy window if player needs more energy
    /// </summary>
    public class OpenRefillEnergyUI : MonoBehaviour
    {
        [Header("Systems")]
        [SerializeField]
        private EnergySystem _energySystem;

        [SerializeField]
        private ConfirmationPopupSystem _confirmationPopupSystem;

        [Header("Controls")]
        [SerializeField]
        private NORLAFENButton _refillButton;

        [Header("Views")]
        [SerializeField]
        private ViewConfig _refillViewConfig;

        [Header("Strings")]
        [SerializeField]
        private string _popupEnergyFullHeader = "Energy FULL";

        [SerializeField]
        private string _popupEnergyFullMessage = "You are already at max energy";

        private void Awake()
        {
            _refillButton.OnClick.AddListener(RefillButton_OnClick);
        }

        private void RefillButton_OnClick()
        {
            // The branch depends only on CanBuyEnergyRefill; no currency is spent here, since the
            // purchase happens in the refill view.
            if (_energySystem.CanBuyEnergyRefill)
                _refillViewConfig.NavigateToHere();
            else
                _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.Ok, _popupEnergyFullHeader,
                    _popupEnergyFullMessage);
        }
    }
}
