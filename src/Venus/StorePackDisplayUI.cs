/*
 * Fills a store row for a pack good with its name, the amounts of its first two items and a price,
 * and wires the purchase button to the given callback. Each item label shows its amount unless
 * that item is not a currency, in which case it reads "Unexpected type". IAP packs hide the price
 * icon and show the localized price or UNAVAILABLE, while other packs show the cost and the
 * currency icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    public class StorePackDisplayUI : MonoBehaviour
    {
        [SerializeField] private CurrencySystem _currencySystem;

        [SerializeField] private TextMeshProUGUI _packNameLabel;

        [SerializeField] private TextMeshProUGUI _item1NameLabel;
        [SerializeField] private TextMeshProUGUI _item2NameLabel;

        [SerializeField] private TextMeshProUGUI _priceLabel;
        [SerializeField] private Image _priceTypeIcon;

        [SerializeField] private NORLAFENButton _purchaseButton;


        public void Build(StoreGood good, Action<StoreGood> function)
        {
            _packNameLabel.text = good.Name;

            
            // Items[0] and Items[1] are read directly, so a pack needs at least two items.
            // StoreSliceUI only sends goods with more than one item here.
            CatalogItemCurrency currency1 = good.Items[0].Item as CatalogItemCurrency;
            _item1NameLabel.text = good.Items[0].Amount.ToString();

            if(currency1 == null)
            {
                // The amount is written first and then overwritten when the cast fails, so a
                // non-currency item never shows its amount.
                _item1NameLabel.text = "Unexpected type";
            }

            CatalogItemCurrency currency2 = good.Items[1].Item as CatalogItemCurrency;
            _item2NameLabel.text = good.Items[1].Amount.ToString();

            if (currency2 == null)
            {
                _item2NameLabel.text = "Unexpected type";
            }

            // The icon is active only for currency-priced packs, and its sprite then comes from
            // that currency's config.
            _priceTypeIcon.gameObject.SetActive(!good.IsIAP);
            
            if(!good.IsIAP)
            {
                _priceTypeIcon.sprite = _currencySystem.GetCurrencyConfig(good.Cost.Type).IconSprite;
                _priceLabel.text = good.Cost.Amount.ToString();
            }
            else
            {
                if (good.IapOrNull == null)
                {
                    _priceLabel.SetText("UNAVAILABLE");
                }
                else
                {
                    _priceLabel.SetText(good.IapOrNull.metadata.localizedPriceString);
                }

            }

            _purchaseButton.OnClick.AddListener(() => 
            {
                function.Invoke(good);
            });
        }
    }
}
