/*
 * Offers a paid revive from a popup. On initialization it picks the cost for the current revive
 * count, wires the revive button, and fills the level labels, the score label and the price
 * display. Pressing revive either spends the cost after a confirmation prompt, then raises the
 * revive event and navigates back, or, if the player can't afford it, opens the store and
 * refreshes the price display.
 */
namespace NORLAFEN.Venus
{
    using UnityEngine;
    using UnityEngine.Events;
    using TMPro;
    using Components.UI;
    using Components.Utilities;
    using Common;

    [RequireComponent(typeof(Slice))]
    public class RevivePopupSlice : MonoBehaviour
    {
        #region Unity Inspector
        [SerializeField]
        private Slice _slice = null;
        #endregion


        #region Events and Variables
        [Header("Events and Variables")]
        [SerializeField]
        private IntReference _reviveCounterReference = default;

        [SerializeField]
        private EventChannel _onPlayerStartedRevive = null;

        [SerializeField]
        private IntVariable _currentScore = null;
        #endregion

        #region Systems

        [Header("Systems")]
        [SerializeField]
        private GameDataSystem _gameDataSystem = null;

        [SerializeField]
        private PurchaseHelperSystem _purchaseHelperSystem = null;

        [SerializeField]
        private MapSystem _mapSystem = null;
        #endregion

        #region Controls

        [Header("Controls")]
        [SerializeField]
        private Components.UI.NORLAFENButton _reviveButton = null;

        [SerializeField]
        private TextMeshProUGUI _levelNumberLabel = null;

        [SerializeField]
        private TextMeshProUGUI _levelNameLabel = null;

        [SerializeField]
        private TextMeshProUGUI _scoreLabel = null;

        [SerializeField]
        private CurrencyPriceDisplay _revivePriceDisplay = null;

        [SerializeField]
        private GameObject _debugButton = null;

        #endregion

        private CurrencyValue _reviveCost;

        private void Awake()
        {
            _slice.OnInitialize += Slice_OnInitialize;

            // The debug button is destroyed every time the component wakes.
            Destroy(_debugButton);
        }

        private void Slice_OnInitialize()
        {
            // 0 Indexed
            int index = Mathf.Min(_reviveCounterReference.Value, _gameDataSystem.Config.ReviveCosts.Count - 1);
            _reviveCost = _gameDataSystem.Config.ReviveCosts[index];

            // The listener is added during initialization rather than in Awake, so it is
            // registered once for each time the slice initializes.
            _reviveButton.OnClick.AddListener(ReviveButton_OnClick);

            _levelNameLabel.SetText(_mapSystem.CurrentLevelConfig.GetName());
            _levelNumberLabel.text = _mapSystem.CurrentLevelInfo.LevelTypeAndNumber;
            _scoreLabel.SetText($"{_currentScore.Value}");

            UpdatePriceLabel();
        }

        private void ReviveButton_OnClick()
        {
            if (_purchaseHelperSystem.CanAfford(_reviveCost))
            {
                _purchaseHelperSystem
                    .SpendWithErrorFallback(_reviveCost, "Are you sure you want to purchase a revive?")
                    .Then((promise) =>
                {
                    // Only a resolved spend raises the revive event and leaves the popup;
                    // otherwise the popup stays open.
                    if (promise.Resolved)
                    {
                        _onPlayerStartedRevive.Raise();
                        UIManager.Instance.NavigationManager.GoBack();
                    }
                });
            }
            else
            {
                _purchaseHelperSystem.OpenStoreForCurrency(_reviveCost).Then((promise) =>
                {
                    // The store path never revives; it only recolours the price for the new
                    // balance.
                    UpdatePriceLabel();
                });
            }
        }

        private void UpdatePriceLabel()
        {
            _revivePriceDisplay.SetValue(_reviveCost, _purchaseHelperSystem.CanAfford(_reviveCost));
        }
    }
}
