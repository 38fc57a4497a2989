/*
 * Fills one grid tile for a single-item store good with its first item's amount, its image, a
 * price and a purchase button. IAP goods hide the price icon and show the product's localized
 * price string, or UNAVAILABLE when no IAP product is attached. Other goods show the in-game cost
 * with that currency's icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.Analytics;

namespace NORLAFEN.Venus
{
    public class StoreGoodCurrencyDisplayUI : MonoBehaviour
    {
        [SerializeField] private CurrencySystem _currencySystem;

        [SerializeField] private TextMeshProUGUI _amountLabel;
        [SerializeField] private Image _itemIcon;

        [SerializeField] private Image _priceIcon;
        [SerializeField] private TextMeshProUGUI _priceLabel;
        [SerializeField] private NORLAFENButton _purchaseButton;


        public void Build(StoreGood good, Action<StoreGood> function)
        {
            // Only the first item is read, so Items must hold at least one entry.
            _amountLabel.text = good.Items[0].Amount.ToString();
            _itemIcon.sprite = good.Image;

            if (good.IsIAP)
            {
                _priceIcon.gameObject.SetActive(false);
                if(good.IapOrNull == null)
                {
                    _priceLabel.text = "UNAVAILABLE";
                }
                else
                {
                    _priceLabel.SetText(good.IapOrNull.metadata.localizedPriceString);
                }

            }
            else
            {
                CurrencyConfig currency = _currencySystem.GetCurrencyConfig(good.Cost.Type);
                _priceLabel.text = string.Format("{0}", good.Cost.Amount);
                _priceIcon.sprite = currency.IconSprite;
                _priceIcon.enabled = true;
                
            }

            // Each call to Build adds another listener, so a tile built twice would invoke the
            // callback twice per click. StoreSliceUI builds each new tile once.
            _purchaseButton.OnClick.AddListener(() =>
            {
                function.Invoke(good);
            });
        }
    }
}
