/*
 * Runs a slot-machine style reel that picks the level section a run is extended with. When the
 * slice is about to show, it fills the scroll content with section entries, shows the spin price
 * and offsets the reel. A paid spin checks affordability and opens the store if needed; otherwise
 * it buys the extension and plays the scroll. A free spin, called directly or raised on the event
 * channel, skips payment. The scroll coroutine appends the resulting section near the end of the
 * reel, animates the content along a curve, then waits for the extension to finish preparing
 * before raising OnExtendedRunReady.
 */
namespace NORLAFEN.Venus
{
    using Common;
    using Components.UI;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using TMPro;

    public class PityLevelSpinnerUI : MonoBehaviour
    {
        #region Events and Variables

        [Header("Events and Variables")]
        public UnityEvent OnExtendedRunReady;

        public UnityEvent OnStartedSpinning;

        [SerializeField]
        private EventChannel _freeSpinEvent;
        #endregion

        private enum State 
        { 
            Idle,
            Spinning,
            DoneSpinning,
        }

        #region Systems

        [Header("Systems")]
        [SerializeField]
        private ExtendRunSystem _extendRunSystem;
        [SerializeField]
        private PurchaseHelperSystem _purchaseHelperSystem;
        [SerializeField]
        private GameDataSystem _gameData;
        #endregion

        [Header("Config")]
        [SerializeField]
        private float _scrollDuration = 3.0f;

        [SerializeField]
        private AnimationCurve _scrollCurve;

        [SerializeField]
        private SpinEntryUI _initialSpinEntryPrefab;

        [Header("UI Controls")]
        [SerializeField]
        private Image _rewardBackgroundImage;

        [SerializeField]
        private NORLAFENButton _spinButton;

        [SerializeField]
        private Image _spinCurrencyImage;

        [SerializeField]
        private TextMeshProUGUI _spinCurrencyAmount;

        [SerializeField]
        private ScrollRect _levelsScrollRect;

        [SerializeField]
        private CurrencyPriceDisplay _spinCurrencyPriceDisplay;

        private SpinEntryUI _resultSpinEntry;
        private float _spinEntryHeight;



        private Slice _slice;

        private State _state;

        private void Awake()
        {
            _slice = GetComponent<Slice>();
            _slice.OnPrepareShow += Slice_OnPrepareShow;

            _spinButton.OnClick.AddListener(Spin);

            _freeSpinEvent.AddListener(Event_FreeSpin);
        }

        private void Slice_OnPrepareShow()
        {
            _state = State.Idle;
           
            _rewardBackgroundImage.enabled = false;

            CurrencyValue cost = _extendRunSystem.GetCurrentPrice();
            var currencyConfig = _gameData.Config.GetCurrencyConfig(cost.Type);

            _spinCurrencyAmount.SetText(cost.Amount.ToString());
            _spinCurrencyImage.sprite = currencyConfig.IconSprite;

            // The reel starts with the last possible section, then a "???" placeholder entry, then
            // ten passes over every possible section, so there is a long run of entries to scroll
            // past.
            var possibleEntry = _extendRunSystem.PossibleSections[_extendRunSystem.PossibleSections.Length - 1];
            var entry = Object.Instantiate(possibleEntry.SpinEntryPrefab, _levelsScrollRect.content);
            entry.Setup(possibleEntry);

            entry = Object.Instantiate(_initialSpinEntryPrefab, _levelsScrollRect.content);
            entry.Setup(new ExtendRunConfig.Level {Name = "???", Rating = 0});

            for (int i = 0; i < 10; i++)
            {
                foreach (var section in _extendRunSystem.PossibleSections)
                {
                    entry = Object.Instantiate(section.SpinEntryPrefab, _levelsScrollRect.content);
                    entry.Setup(section);
                }
            }

            _spinCurrencyPriceDisplay.SetValue(cost, _purchaseHelperSystem.CanAfford(cost));

            // Measured from the last entry created in the loop, so every offset assumes all
            // entries share that height; a height of 100 gives a starting content offset of 150.
            _spinEntryHeight = (entry.transform as RectTransform).rect.height;
            _levelsScrollRect.content.localPosition = new Vector3(0, _spinEntryHeight * 1.5f, 0);

            LayoutRebuilder.ForceRebuildLayoutImmediate(_levelsScrollRect.content);
        }

        public void Spin()
        {
            var cost = _extendRunSystem.GetCurrentPrice();
            // An unaffordable spin only opens the store and recolours the price afterwards; it
            // never spins, so the player has to press again.
            if(!_purchaseHelperSystem.CanAfford(cost))
            {
                _purchaseHelperSystem.OpenStoreForCurrency(cost).Then(promise =>
                {
                    _spinCurrencyPriceDisplay.SetValue(cost, _purchaseHelperSystem.CanAfford(cost));
                });
                return;
            }
            StartCoroutine(PurchaseSpin());
        }

        IEnumerator PurchaseSpin()
        {
            if (_state == State.Spinning)
                yield break;

            // The scroll runs only when the purchase promise resolves; a rejected purchase leaves
            // the reel as it is.
            IPromise promise = _extendRunSystem.BuyExtendRun();
            yield return new WaitForPromise(promise);

            if (promise.Resolved)
                yield return DoSpin();
        }

        void Event_FreeSpin()
        {
            FreeSpin();
        }

        public void FreeSpin()
        {
            _extendRunSystem.FreeExtendRun();
            StartCoroutine(DoSpin());
        }

        IEnumerator DoSpin()
        {
            // Set the wanted target
            _resultSpinEntry = Object.Instantiate(_extendRunSystem.ExtendedSection.SpinEntryPrefab, _levelsScrollRect.content);
            _resultSpinEntry.Setup(_extendRunSystem.ExtendedSection);

            var paddingEntry = _extendRunSystem.PossibleSections[0];
            var entry = Object.Instantiate(paddingEntry.SpinEntryPrefab, _levelsScrollRect.content);
            entry.Setup(paddingEntry);

            // The scroll target below is computed from the content height, which must already
            // include the two new entries.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_levelsScrollRect.content);

            OnStartedSpinning.Invoke();
            yield return null;

            UIManager.Instance.InteractionBlocker.ActiveState = true;

            var rect = _levelsScrollRect.content.rect;
            float contentHeight = rect.height;
            float initialOffset = _spinEntryHeight * 0.5f;
            // Example: a content height of 2400, an entry height of 100 and a viewport height of
            // 300 give a start of 50 and a target of 2400 + 50 - 300 = 2150.
            float targetPosition = contentHeight + _spinEntryHeight * 0.5f - _levelsScrollRect.viewport.rect.height;
            float scrollT = 0;
            while (scrollT < _scrollDuration)
            {
                scrollT += Time.deltaTime;
                
                // scrollT is advanced before the division, so t can slightly exceed 1 on the last
                // frame; with a 3 second duration, 1.5 seconds in gives t = 0.5.
                float t = scrollT / _scrollDuration;
                float position = initialOffset + _scrollCurve.Evaluate(t) * (targetPosition - initialOffset);
                _levelsScrollRect.content.localPosition = new Vector3(0, position, 0);
                yield return null;
            }

            // Input stays blocked after the animation until the extension system stops preparing,
            // so OnExtendedRunReady is raised only after that.
            while(_extendRunSystem.IsPreparingExtension())
            {
                yield return null;
            }

            UIManager.Instance.InteractionBlocker.ActiveState = false;

            OnExtendedRunReady.Invoke();
        }
    }
}
