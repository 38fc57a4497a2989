/*
 * Builds a store tile for a good, showing its name, its price, and overlays for "can't afford" and
 * "already owned". Build first scans the good's items for characters and checks each one against
 * the character inventory. A good counts as owned only when it contains at least one character and
 * all of its characters are owned. IAP goods show the localized price or UNAVAILABLE, while
 * currency-priced goods check affordability and show the cost with the currency icon. The button
 * passes the good to the given callback.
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
    public class StoreGoodDisplayUI : MonoBehaviour
    {
        [SerializeField] private CurrencySystem _currencySystem;
        [SerializeField] private CharacterInventorySystem _characterInventorySystem;

        [SerializeField] private TextMeshProUGUI _itemLabelText;
        [SerializeField] private NORLAFENButton _button;

        [SerializeField] private Image _currencyImageIcon;
        [SerializeField] private TextMeshProUGUI _currencyTextCost;

        [SerializeField] private Image _blockerCantAfford;
        [SerializeField] private Image _blockerOwned;


        // ========== Callable Methods ==============================


        public void Build(StoreGood good, Action<StoreGood> function)
        {
            // allItemsFound is cleared at the first unowned character, and the loop stops there.
            // characterFound keeps a good with no characters from counting as owned. For example,
            // with two characters where only the first is owned, allItemsFound ends false and the
            // owned overlay stays hidden.
            bool allItemsFound = true;
            bool characterFound = false;
            
            foreach(var catalogCurrencyPair in good.Items)
            {
                if(catalogCurrencyPair.Item is CatalogItemCharacter)
                {
                    var character = (CatalogItemCharacter)catalogCurrencyPair.Item;
                    characterFound = true;
                    var ownedCharacter = _characterInventorySystem.GetOwnedCharacter(character.ID);
                    if(!ownedCharacter.HasValue)
                    {
                        allItemsFound = false;
                        break;
                    }
                }

            }

            if (good.IsIAP)
            {
                var itemsFoundAndCharacter = allItemsFound && characterFound;

                // This clears the can't-afford overlay, but an IAP good with no product turns it
                // back on below.
                _blockerCantAfford.gameObject.SetActive(false);
                _blockerOwned.gameObject.SetActive(itemsFoundAndCharacter);

                _itemLabelText.text = good.Name;
                _currencyImageIcon.enabled = false;

                if (good.IapOrNull == null)
                {
                    _blockerCantAfford.gameObject.SetActive(true);
                    _currencyTextCost.text = "UNAVAILABLE";
                }
                else
                {
                    _currencyTextCost.text = good.IapOrNull.metadata.localizedPriceString;
                }

            }
            else
            {
                bool itemCanBeAfforded = _currencySystem.CanAfford(good.Cost.Type, good.Cost.Amount);

                var itemsFoundAndCharacter = allItemsFound && characterFound;

                // The can't-afford overlay is suppressed for owned goods, so an owned good shows
                // only the owned overlay even when unaffordable. For example, a cost of 500
                // against a balance of 200 on an unowned good shows can't afford.
                _blockerCantAfford.gameObject.SetActive(!itemCanBeAfforded && !itemsFoundAndCharacter);
                _blockerOwned.gameObject.SetActive(itemsFoundAndCharacter);


                CurrencyConfig currency = _currencySystem.GetCurrencyConfig(good.Cost.Type);
                
                _itemLabelText.text = good.Name;
                // A cost of 500 prints "X 500".
                _currencyTextCost.text = string.Format("X {0}", good.Cost.Amount);
                _currencyImageIcon.sprite = currency.IconSprite;
                _currencyImageIcon.enabled = true;
            }

            _button.OnClick.AddListener(() =>
            {
                function.Invoke(good);
            });
        }
    }
}
