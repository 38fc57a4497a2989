/*
 * Drives a popup that offers to trade one currency for another when the player lacks enough. When
 * the slice prepares to show, it reads a BuyCurrencyContext from the navigation context to fill
 * the labels. The purchase button reads that context again and starts a coroutine that spends the
 * cost and then adds the bought amount, each behind a spinner. A rejection at either step is
 * reported in a dismiss popup, and the popup navigates back once the coroutine ends, whether or
 * not the purchase succeeded.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using DG.Tweening;
using NORLAFEN.Common;

namespace NORLAFEN.Venus
{
    [RequireComponent(typeof(Slice))]
    public class BuyCurrencyPopupSlice : MonoBehaviour
    {
        /// <summary>
        /// Filled with the bought type upper-cased, so a type printing as Gem gives NOT ENOUGH
        /// GEMS.
        /// </summary>
        private const string HeaderTextFormat = "NOT ENOUGH {0}S";
        private const string DescriptionTextFormat = "Would you like to buy {0} {1}. It will cost {2} {3}.";

        [Header("Systems")]
        [SerializeField]
        private CurrencySystem _currencySystem;
        [SerializeField]
        private ConfirmationPopupSystem _confirmationPopupSystem;
        [SerializeField]
        private ThinkingOverlaySystem _thinkingOverlaySystem;

        [Header("Controls")]
        [SerializeField]
        private TextMeshProUGUI _headerLabel;
        [SerializeField]
        private TextMeshProUGUI _descriptionLabel;
        [SerializeField]
        private NORLAFENButton _purchaseButton;

        private Slice _slice;

        private void Awake()
        {
            // RequireComponent guarantees a Slice on this object, so this lookup has a component
            // to return.
            _slice = GetComponent<Slice>();

            _slice.OnInitialize += Slice_OnInitialize;
            _slice.OnPrepareShow += Slice_OnPrepareShow;
        }

        private void Slice_OnInitialize()
        {
            _purchaseButton.OnClick.AddListener(PurchaseButton_OnClick);
        }

        private void Slice_OnPrepareShow()
        {
            var context = _slice.NavigationContext.Get<BuyCurrencyContext>();

            if(context == null)
            {
                Debug.LogError("BuyCurrencyPopupSlice did not receive data correctly!");
                return;
            }

            _headerLabel.text = string.Format(HeaderTextFormat, context.PurchaseItem.Type.ToString().ToUpper());
            // Example: buying 100 of one type for 5 of another fills {0} with 100, {1} with the
            // bought type's name, {2} with 5 and {3} with the cost type's name.
            _descriptionLabel.text = string.Format(DescriptionTextFormat, context.PurchaseItem.Amount, context.PurchaseItem.Type.ToString(), context.Cost.Amount, context.Cost.Type.ToString());
        }

        private void PurchaseButton_OnClick()
        {
            // The context is read again at click time, so it matches whatever was passed on the
            // latest navigation to this popup.
            var context = _slice.NavigationContext.Get<BuyCurrencyContext>();

            if(context == null)
            {
                return;
            }

            StartCoroutine(DoPurchaseCurrency(context));
        }

        private IEnumerator DoPurchaseCurrency(BuyCurrencyContext context)
        {
            // GoBack below runs after PurchaseCurrency finishes on every path, including the early
            // exit after a failure popup is dismissed.
            yield return PurchaseCurrency(context);

            UIManager.Instance.NavigationManager.GoBack();
        }

        private IEnumerator PurchaseCurrency(BuyCurrencyContext context)
        {
            // Spend goes first. A rejection shows the error and stops, so Add is reached only
            // after Spend resolves without rejection.
            var spendPromise = _thinkingOverlaySystem.DecorateWithSpinner(_currencySystem.Spend(context.Cost));
            yield return new WaitForPromise(spendPromise);

            if (spendPromise.Rejected)
            {
                var popupPromise = _confirmationPopupSystem.ShowPopup
                (
                    FullConfirmationContext.PopupType.Dismiss,
                    $"FAILED TO SPEND CURRENCY",
                    $"Error was: {spendPromise.Error}",
                    true
                );
                // Waiting on the popup keeps this slice open until the player dismisses the error,
                // and only then does the caller navigate back.
                yield return new WaitForPromise(popupPromise);
                yield break;
            }

            var addPromise = _thinkingOverlaySystem.DecorateWithSpinner(_currencySystem.Add(context.PurchaseItem));
            yield return new WaitForPromise(addPromise);

            if (addPromise.Rejected)
            {
                var popupPromise = _confirmationPopupSystem.ShowPopup
                (
                    FullConfirmationContext.PopupType.Dismiss,
                    $"FAILED TO ADD CURRENCY",
                    $"Error was: {addPromise.Error}",
                    true
                );
                yield return new WaitForPromise(popupPromise);
                yield break;
            }
        }
    }
}
