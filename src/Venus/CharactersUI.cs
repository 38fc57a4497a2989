/*
 * Runs the character selection screen. It builds a list of the characters the player owns or can
 * buy, and shows the one at the current index with its level, experience, energy cost, powers and
 * price. It also loads that character's 3D graphics from an asset bundle. Each show, arrow click,
 * selection and successful purchase calls Refresh, which rebuilds the list but reloads graphics
 * only when the displayed config changes. CleanUp destroys the spawned graphics and unloads their
 * bundle. Hiding the slice clears the displayed config so the next show loads graphics again,
 * while the index is kept.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Utilities;
using DG.Tweening;
using NORLAFEN.RunnerCore.Powers;
using System.Collections.Generic;

namespace NORLAFEN.Venus
{
    public class CharactersUI : MonoBehaviour
    {
        /// <summary>
        /// Current experience over the amount the level requires, e.g. 30/120.
        /// </summary>
        const string kExperienceLabelFormat = "{0}/{1}";

        [SerializeField]
        private Slice _slice;

        [Header("Systems")]
        [SerializeField]
        private AccountSystem _accountSystem;
        [SerializeField]
        private CharacterInventorySystem _characterInventorySystem;
        [SerializeField]
        private StoreSystem _storeSystem;
        [SerializeField]
        private PurchaseHelperSystem _purchaseHelperSystem;

        [Header("Controls")]
        [SerializeField]
        private TextMeshProUGUI _characterNameLabel;
        [SerializeField]
        private TextMeshProUGUI _energyCostLabel;
        [SerializeField]
        private GameObject _loadingSpinner;
        [SerializeField]
        private ProgressBar _experienceProgressBar;
        [SerializeField]
        private TextMeshProUGUI _levelLabel;
        [SerializeField]
        private TextMeshProUGUI _experienceLabel;
        [SerializeField]
        private PowerInfoDisplayUI _primaryPowerInfoDisplay;
        [SerializeField]
        private PowerInfoDisplayUI _secondaryPowerInfoDisplay;
        [SerializeField]
        private Transform _characterGraphicsRoot;
        [SerializeField]
        private NORLAFENButton _purchaseButton;
        [SerializeField]
        private NORLAFENButton _selectButton;
        [SerializeField]
        private NORLAFENButton _selectedButton;
        [SerializeField]
        private NORLAFENButton _previousCharacterButton;
        [SerializeField]
        private NORLAFENButton _nextCharacterButton;
        [SerializeField]
        private CurrencyPriceDisplay _priceDisplay;

        [SerializeField]
        private ViewConfig _confirmationPopup;

        /// <summary>
        /// Index into _allAvailableCharacterConfigs; it survives hides and is clamped only by the
        /// previous and next handlers.
        /// </summary>
        private int _displayedIndex;
        private CharacterConfig[] _allAvailableCharacterConfigs;
        /// <summary>
        /// CleanUp also reads this to find which bundle to unload, so it must still name the old
        /// config when CleanUp runs.
        /// </summary>
        private CharacterConfig _displayedCharacterConfig;
        private CharacterGraphics _displayedCharacterGraphics;
        /// <summary>
        /// Store entry for the displayed character, or null when the store has none; it controls
        /// the purchase button and the price display.
        /// </summary>
        private StoreGood? _currentStoreGoodOrNull = null;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnHide += Slice_OnHide;
            _selectButton.OnClick.AddListener(SelectButton_OnClicked);
            _purchaseButton.OnClick.AddListener(PurchaseButton_OnClicked);
            _previousCharacterButton.OnClick.AddListener(PreviousCharacterButton_OnClicked);
            _nextCharacterButton.OnClick.AddListener(NextCharacterButton_OnClicked);
        }

        private void Slice_OnPrepareShow()
        {
            Refresh();
        }

        private void Slice_OnHide()
        {
            CleanUp();
            _displayedCharacterConfig = null;
        }

        /// <summary>
        /// Keeps the order of GetCharacterConfigs and adds each character that is owned or has a
        /// store good, at most once. Example: configs A, B and C, with A owned and A and C in the
        /// store, give [A, C]; B is left out and cannot be browsed to.
        /// </summary>
        private void FetchAvailableCharacters()
        {
            var ownedCharacterConfig = new List<CharacterConfig>();
            var store = _storeSystem;
            var allCharacters = _characterInventorySystem.GetCharacterConfigs();
            var ownedCharacters = _characterInventorySystem.GetOwnedCharacters();

            for (int i = 0; i < allCharacters.Length; i++)
            {
                var isOwnedCharacter = false;
                var isStoreCharacter = false;

                for (int j = 0; j < ownedCharacters.Length; j++)
                {
                    // Owned entries are matched to configs by comparing their Config reference.
                    if (ownedCharacters[j].Config == allCharacters[i])
                    {
                        Debug.Log("adding owned " + allCharacters[i].name);
                        ownedCharacterConfig.Add(allCharacters[i]);
                        break;
                    }
                }
                
                if(store.GetGood(allCharacters[i].VirtualGoodShortCode).HasValue)
                {
                    Debug.Log("adding good for " + allCharacters[i].name);
                    // Stops a character that is both owned and sold from being listed twice.
                    if (ownedCharacterConfig.Contains(allCharacters[i]) == false)
                    {
                        ownedCharacterConfig.Add(allCharacters[i]);
                    }
                }
            }

            _allAvailableCharacterConfigs = ownedCharacterConfig.ToArray();
        }

        private void Refresh()
        {
            FetchAvailableCharacters();

            // The list is rebuilt first, so the same index can point at a different config once
            // ownership or store contents change, and that also counts as new.
            var displayingNewConfig = _displayedCharacterConfig == null || _displayedCharacterConfig != _allAvailableCharacterConfigs[_displayedIndex];

            if (displayingNewConfig)
            {
                // CleanUp must run before the config is replaced because it unloads the bundle
                // named by the old config.
                CleanUp();

                _displayedCharacterConfig = _allAvailableCharacterConfigs[_displayedIndex];
                // The model loads asynchronously while the rest of Refresh fills labels and
                // buttons straight away.
                StartCoroutine(FetchCharacterModelRoutine());
            }

            var ownedCharacter = _characterInventorySystem.GetOwnedCharacter(_displayedCharacterConfig.ID);
            var hasOwnedCharacter = ownedCharacter.HasValue;

            _currentStoreGoodOrNull = _storeSystem.GetGood(_displayedCharacterConfig.VirtualGoodShortCode);
            // With neither an owned entry nor a store good, neither the purchase nor the select
            // button appears for this character.
            if (_currentStoreGoodOrNull == null && !hasOwnedCharacter)
            {
                Debug.LogErrorFormat("Unable to find Virtual Good short code '{0}' for character '{1}'. Player will not be able to select or buy this character", _displayedCharacterConfig.VirtualGoodShortCode, _displayedCharacterConfig.ID);
            }

            // stats
            if (hasOwnedCharacter)
            {
                _levelLabel.text = ownedCharacter.Value.Level.ToString();
                _experienceLabel.text = string.Format(kExperienceLabelFormat, ownedCharacter.Value.Experience, ownedCharacter.Value.LevelExperienceRequired);
                // The float cast keeps the ratio fractional: 30 of 120 gives 0.25 instead of
                // integer division's 0.
                _experienceProgressBar.ValueNormalized = ownedCharacter.Value.Experience / (float)ownedCharacter.Value.LevelExperienceRequired;
            }
            else
            {
                // Unowned characters show level 1 with an empty bar, and the experience label is
                // hidden just below.
                _levelLabel.text = "1";
                _experienceProgressBar.ValueNormalized = 0;
            }
            _experienceProgressBar.UpdateVisuals(true);

            _experienceLabel.gameObject.SetActive(hasOwnedCharacter);

            // general
            _characterNameLabel.text = _displayedCharacterConfig.PrettyName;
            _energyCostLabel.text = _displayedCharacterConfig.EnergyCost.ToString();

            if(_currentStoreGoodOrNull != null)
            {
                var cost = _currentStoreGoodOrNull.Value.Cost;
                // The second argument says whether the player can afford the cost right now. With
                // no store good the display is not updated and keeps its previous value.
                _priceDisplay.SetValue(cost, _purchaseHelperSystem.CanAfford(cost));
            }

            // Powers
            var powerConfigs = new PowerConfig[2];
            // Slot 0 feeds the primary display and slot 1 the secondary. Without PowerUpgrades
            // both slots stay null and both displays are refreshed with null.
            if (_displayedCharacterConfig.PowerUpgrades == null)
            {
            }
            else if (hasOwnedCharacter)
            {
                // Owned characters show the powers unlocked at their level, taking at most the
                // first two returned.
                var powers = _displayedCharacterConfig.PowerUpgrades.GetPowersForLevel(ownedCharacter.Value.Level);

                powerConfigs[0] = powers.Count > 0 ? powers[0] : null;
                powerConfigs[1] = powers.Count > 1 ? powers[1] : null;
            }
            else
            {
                // Unowned characters preview the first primary and the first secondary power,
                // where any are defined.
                if (_displayedCharacterConfig.PowerUpgrades.PrimaryPowers.Length > 0)
                {
                    powerConfigs[0] = _displayedCharacterConfig.PowerUpgrades.PrimaryPowers[0];
                }

                if (_displayedCharacterConfig.PowerUpgrades.SecondaryPowers.Length > 0)
                {
                    powerConfigs[1] = _displayedCharacterConfig.PowerUpgrades.SecondaryPowers[0];
                }
            }

            _primaryPowerInfoDisplay.Refresh(powerConfigs[0]);
            _secondaryPowerInfoDisplay.Refresh(powerConfigs[1]);

            // buttons
            var isSelected = _accountSystem.Get.SelectedCharacterID == _displayedCharacterConfig.ID;
            // Purchase shows only for an unowned character with a store good, and Select only for
            // an owned one that is not yet selected. The Selected marker shows only for the
            // selected character.
            _purchaseButton.gameObject.SetActive(!hasOwnedCharacter && _currentStoreGoodOrNull != null);
            _selectButton.gameObject.SetActive(!isSelected && hasOwnedCharacter);
            _selectedButton.gameObject.SetActive(isSelected);
            // The arrows hide at the ends of the list; for example, index 0 of 3 shows only the
            // next button.
            _previousCharacterButton.gameObject.SetActive(_displayedIndex > 0);
            _nextCharacterButton.gameObject.SetActive(_displayedIndex < _allAvailableCharacterConfigs.Length - 1);
        }

        /// <summary>
        /// Turns off the previous and next button components while the load runs and turns them
        /// back on afterwards, on success or failure alike.
        /// </summary>
        private IEnumerator FetchCharacterModelRoutine()
        {
            _previousCharacterButton.enabled = _nextCharacterButton.enabled = false;

            var req = Abs.Instance.LoadAssetAsync(_displayedCharacterConfig.Graphics);
            while (!req.IsDone())
            {
                // The spinner turns on only while the request is still pending, so a request
                // already done on the first check never shows it.
                if (!_loadingSpinner.activeInHierarchy)
                {
                    _loadingSpinner.SetActive(true);
                }

                yield return null;
            }

            _loadingSpinner.SetActive(false);

            if (req.IsSuccess())
            {
                var asset = req.GetAsset<CharacterGraphics>();

                // Spawned under the graphics root and reset to its local origin and rotation, so
                // each character appears in the same spot.
                _displayedCharacterGraphics = Object.Instantiate<CharacterGraphics>(asset, _characterGraphicsRoot);
                _displayedCharacterGraphics.transform.localPosition = Vector3.zero;
                _displayedCharacterGraphics.transform.localRotation = Quaternion.identity;

                foreach (var r in _displayedCharacterGraphics.Renderers)
                {
                    // Only the objects that hold renderers change layer; other child objects keep
                    // their own layer.
                    r.gameObject.layer = Layers.UI3D.Value;
                }

                _displayedCharacterGraphics.UseMenuAnimations();
            }
            else
            {
                Debug.LogError("Unable to load CharacterGraphics for " + _displayedCharacterConfig.PrettyName);
            }

            _previousCharacterButton.enabled = _nextCharacterButton.enabled = true;
        }

        private void CleanUp()
        {
            // Does nothing when no graphics are spawned, and it clears the reference, so repeated
            // calls unload the bundle at most once.
            if (_displayedCharacterGraphics != null)
            {
                _displayedCharacterGraphics.Animator.StopPlayback();

                // Deactivated before Destroy so it vanishes at once, because Unity completes
                // Destroy only at the end of the frame.
                _displayedCharacterGraphics.gameObject.SetActive(false);
                Destroy(_displayedCharacterGraphics.gameObject);
                _displayedCharacterGraphics = null;

                Abs.Instance.UnloadAssetBundle(_displayedCharacterConfig.Graphics.AssetBundleName, true, false);
            }
        }

        #region Button Listeners

        private void SelectButton_OnClicked()
        {
            // The following Refresh swaps the Select button for the Selected marker.
            _accountSystem.SelectCharacter(_displayedCharacterConfig.ID);
            Refresh();
        }

        private void PurchaseButton_OnClicked()
        {
            if(_currentStoreGoodOrNull == null)
            {
                Debug.LogError("Purchase method was called, but we have no purchase data. Should never happen (purchase button should have been disabled)."); 
                return;
            }

            // The cost is captured before the call, so the callback updates the price for the good
            // being bought even if a later Refresh points at another good.
            var cost = _currentStoreGoodOrNull.Value.Cost;

            _purchaseHelperSystem.Purchase(_currentStoreGoodOrNull.Value, (didSucceed) =>
            {
                // Affordability is checked again on every outcome, but Refresh runs only on
                // success, which replaces the purchase button with Select.
                _priceDisplay.SetValue(cost, _purchaseHelperSystem.CanAfford(cost));

                if (didSucceed)
                {
                    Refresh();
                }
            });            
        }

        private void PreviousCharacterButton_OnClicked()
        {
            // Clamped at 0, so a click at the first character just refreshes in place.
            _displayedIndex = Mathf.Max(0, _displayedIndex - 1);
            Refresh();
        }

        private void NextCharacterButton_OnClicked()
        {
            // Clamped to the last index of the list built by the latest Refresh.
            _displayedIndex = Mathf.Min(_allAvailableCharacterConfigs.Length - 1, _displayedIndex + 1);
            Refresh();
        }

        #endregion
    }
}
