/*
 * Sells extensions of a running level. PrepareRun resets the extension count at the start of a
 * run, and the count indexes the cost table to price the next extension. BuyExtendRun spends the
 * price through the purchase helper and, on success, calls FreeExtendRun. FreeExtendRun picks a
 * random section, extends the level with it, teleports the character to the level origin, and
 * resets the camera and motor.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/Systems/ExtendRunSystem")]
    public class ExtendRunSystem : ScriptableObjectSystem
    {
        [Header("Variables")]
        [SerializeField] private IntReference _extendCount = default;

        [Header("Systems")]
        [SerializeField] private GameDataSystem _gameDataSystem = null;
        [SerializeField] private RepeatingLevelGeneratorSystem _levelGenSystem = null;
        [SerializeField] private CurrencySystem _currencySystem = null;
        [SerializeField] private PurchaseHelperSystem _purchaseHelperSystem = null;
        [SerializeField] private MainCharacterSystem _mainCharacterSystem = null;

        private bool _isPreparingExtendedRun = false;

        public void PrepareRun()
        {
            _extendCount.Value = 0;
        }

        public bool IsPreparingExtension()
        {
            // Reports whether the worker queue has pending work, not any state held by this class.
            return WorkerQueue.Instance.HasQueuedWork;
        }

        public ExtendRunConfig.Level[] PossibleSections
        {
            get { return _gameDataSystem.Config.ExtendRunConfig.Levels; }
        }

        public ExtendRunConfig.Level ExtendedSection { get; private set; }

        public CurrencyValue GetCurrentPrice()
        {
            var costs = _gameDataSystem.Config.ExtendRunConfig.Costs;
            if (costs.Length == 0)
            {
                return new CurrencyValue(CurrencyType.None, 0);
            }
            // The count is clamped to the last entry, so the last price repeats. For example, with
            // costs 10, 20 and 40, the first extension costs 10 and the fifth costs 40. An empty
            // table yields a zero price in CurrencyType.None.
            var currentCost = costs[Mathf.Min(costs.Length - 1, _extendCount.Value)];
            return new CurrencyValue(_gameDataSystem.Config.ExtendRunConfig.CostCurrency, currentCost);
        }

        /// <summary>
        /// The returned promise settles only after the purchase does. It is rejected with no
        /// extension when spending is rejected, and resolved after FreeExtendRun has run.
        /// </summary>
        public IPromise BuyExtendRun()
        {
            Deferred def = new Deferred();
            _purchaseHelperSystem
                .SpendWithErrorFallback(GetCurrentPrice(), "Are you sure you want to extend the run?")
                .Then((promise) =>
                {
                    if (promise.Rejected)
                    {
                        def.Reject();
                    }
                    else
                    {
                        FreeExtendRun();
                        def.Resolve();
                    }
                });
            return def.Promise;
        }

        public void FreeExtendRun()
        {
            var random = new NorlafenRandom();
            ExtendedSection = random.RandomElement(PossibleSections);

            // The count is incremented here, so the next GetCurrentPrice already uses the
            // following cost entry. Free extensions raise the price as well.
            _extendCount.Value++;
            _levelGenSystem.ExtendRun(ExtendedSection.Section);
            // Origin is read after ExtendRun, and the camera and motor are reset after the
            // teleport.
            _mainCharacterSystem.MainCharacter.Motor.Teleport(_levelGenSystem.Origin);
            _mainCharacterSystem.RunnerCameraController.ResetPosition();
            _mainCharacterSystem.MainCharacter.Motor.ResetMotor();
        }
    }
}
