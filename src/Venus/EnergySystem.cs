/*
 * Tracks energy stored on the AccountSystem account. Energy regenerates one unit per configured
 * recharge period up to a cap taken from _accountSystem.Player.Energy. PetFoodChargeInitiatedTime
 * marks the start of the current recharge period. Every method that changes energy mirrors the new
 * total into the shared IntVariable, and only the two refill methods call SaveAccountData.
 */
using System;

using UnityEngine;

using NORLAFEN.Common;
using NORLAFEN.Venus.EventsTrackerSystem;


namespace NORLAFEN.Venus {

    [CreateAssetMenu(menuName = "Venus/Systems/PetEnergy System")]
    public class EnergySystem : ScriptableObjectSystem {

        [Header("Events and Variables")]
        [SerializeField]
        private IntVariable _energyVariable;
        [SerializeField]
        private EventChannelEnergyConsumed _energyConsumed;

        [Header("Systems")]
        [SerializeField]
        private AccountSystem _accountSystem;
        [SerializeField]
        private GameDataSystem _gameDataSystem;
        [SerializeField]
        private ClockSystem _clockSystem;


        public int CurrentEnergy => _accountSystem.Get.Energy;
        public int EnergyMaxRechargeValue => _accountSystem.Player.Energy;
        // only show buy energy refill when the player doesn't have the maximum of energy left.
        public bool CanBuyEnergyRefill => CurrentEnergy < EnergyMaxRechargeValue;


        /// <summary>
        /// Gives zero at or above the cap; otherwise period start plus one period minus now,
        /// clamped at zero. Example: period 60 s, start 10:00:00, now 10:00:45 gives 15 s.
        /// </summary>
        public TimeSpan TimeToNextEnergyRecharge() {
            if (CurrentEnergy >= EnergyMaxRechargeValue) {
                return TimeSpan.Zero;
            }

            var now = _clockSystem.UtcNow;
            var account = _accountSystem.Get;
            var rechargeSeconds = _gameDataSystem.Config.EnergyRechargeDurationSeconds;
            var nextRechargeTime = account.PetFoodChargeInitiatedTime + new TimeSpan(0, 0, rechargeSeconds);
            var value = nextRechargeTime - now;
            if (value.TotalSeconds < 0) {
                return TimeSpan.Zero;
            }
            return value;
        }

        /// <summary>
        /// Fails with no change when amount exceeds energy. At or above the cap the recharge clock
        /// was idle, so spending restarts it from now; this check has to run before the
        /// subtraction.
        /// </summary>
        public bool ConsumeEnergy(int amount) {
            var account = _accountSystem.Get;
            if (amount > account.Energy) {
                // Can't consume that much energy
                return false;
            }

            if (account.Energy >= EnergyMaxRechargeValue) {
                account.PetFoodChargeInitiatedTime = _clockSystem.UtcNow;
            }

            account.Energy -= amount;
            _energyVariable.Value = account.Energy;
            _energyConsumed.Raise(new EventChannelEnergyConsumed.EventArgs {
                Amount = amount
            });

            return true;
        }

        /// <summary>
        /// Example: period 60 s, 150 s elapsed, energy 20, cap 30: two runs give 22, and the start
        /// moves ahead 120 s, keeping 30 s of progress. Gains are clamped at the cap, and once
        /// energy reaches the cap the start resets to now.
        /// </summary>
        public void UpdateEnergy() {
            var now = _clockSystem.UtcNow;
            var account = _accountSystem.Get;
            var delta = now - account.PetFoodChargeInitiatedTime;

            var rechargeRuns = Mathf.FloorToInt((float)(delta.TotalSeconds / _gameDataSystem.Config.EnergyRechargeDurationSeconds));
            var newEnergy = rechargeRuns;
            if (CurrentEnergy + rechargeRuns > EnergyMaxRechargeValue) {
                newEnergy = Math.Max(0, EnergyMaxRechargeValue - CurrentEnergy);
            }
            account.Energy += newEnergy;
            if (CurrentEnergy < EnergyMaxRechargeValue) {
                account.PetFoodChargeInitiatedTime = account.PetFoodChargeInitiatedTime.AddSeconds(rechargeRuns * _gameDataSystem.Config.EnergyRechargeDurationSeconds);
            } else {
                account.PetFoodChargeInitiatedTime = now;
            }

            _energyVariable.Value = account.Energy;
        }

        public void Refill() {
            // Adds a full cap's worth on top of current energy, so the total can pass the cap;
            // RefillToMax only raises energy up to the cap.
            _accountSystem.Get.Energy += EnergyMaxRechargeValue;
            _energyVariable.Value = _accountSystem.Get.Energy;
            _accountSystem.SaveAccountData();
        }

        public void RefillToMax() {
            if (_accountSystem.Get.Energy < EnergyMaxRechargeValue) {
                _accountSystem.Get.Energy = EnergyMaxRechargeValue;
                _energyVariable.Value = _accountSystem.Get.Energy;
                _accountSystem.SaveAccountData();
            }
        }
    }
}
