/*
 * The runtime instance of one power built from a PowerConfig. Initialize spawns the effect prefabs
 * as children and adds the passive property values. Activate adds the active values and notifies
 * the effects. UpdatePower, called each frame, advances the active timer, then moves the power to
 * cooldown or expires it, and counts cooldown back to Inactive. Property values are owned by the
 * config array they came from, so removing by that array undoes exactly what it added.
 */
using UnityEngine;
using UnityEngine.Events;
using NORLAFEN.Common;

namespace NORLAFEN.RunnerCore.Powers
{
    public class Power : MonoBehaviour
    {
        public enum DurationType
        {
            ExpireAfterDuration,
            Permanent
        }

        public enum ActivationType
        {
            Immediate,
            DoubleTap,
            Passive
        }

        public enum StatusType
        {
            Inactive,
            Active,
            OnCooldown,
            Expired        
        }

        public UnityEvent OnExpired = new UnityEvent();

        public UnityEvent OnActivated = new UnityEvent();

        public UnityEvent OnDeactivated = new UnityEvent();

        private PowerEffect[] _effects;
        /// <summary>
        /// Active time since activation or Refresh; compared with BaseDuration.
        /// </summary>
        private float _elapsedTime;
        private PowerConfig _config;
        private StatusType _status;
        /// <summary>
        /// Counts up from zero after a timed-out, permanent, non-passive power deactivates.
        /// </summary>
        private float _cooldownTimer;

        /// <summary>
        /// This power's own layer of values. Its Parent is the pool shared by PowerSystem, so sums
        /// read here include the pool's values.
        /// </summary>
        private PropertyValues _propertyValues = new PropertyValues();
        private Transform _effectSourceTransform;

        public Context<IPowerContext> Context = new Context<IPowerContext>();

        public PowerConfig Config
        {
            get { return _config; }
        }

        public StatusType Status
        {
            get { return _status; }
        }

        public Transform EffectSourceTransform
        {
            get
            {
                return _effectSourceTransform;
            }
            set
            {
                _effectSourceTransform = value;
            }
        }

        public PropertyValues PropertyValues
        {
            get { return _propertyValues; }
        }

        public float ActiveDurationRatio
        {
            get
            {
                // The fraction of active time remaining: 1 just after activation, 0 at the end. An
                // elapsed time of 2.5 out of 10 gives 0.75.
                return Mathf.Clamp01(1.0f - _elapsedTime / _config.BaseDuration);
            }
        }

        public float CooldownRatio
        {
            get
            {
                // Rises from 0 to 1 as the cooldown runs; 4 out of 10 gives 0.4.
                return Mathf.Clamp01(_cooldownTimer / _config.BaseCooldown);
            }
        }

        public void Initialize(PowerConfig config, PropertyValues propertyValues)
        {
            _propertyValues.Parent = propertyValues;
            _config = config;
            _effects = new PowerEffect[config.EffectPrefabs.Length];
            for (int i = 0; i < _effects.Length; ++i)
            {
                // Effects become children of this power's GameObject and get their owner before
                // any other hook runs.
                _effects[i] = Instantiate(config.EffectPrefabs[i], transform);
                _effects[i].Initialize(this);
            }
            _status = StatusType.Inactive;

            foreach(var pv in config.PassivePropertyValues)
            {
                // The PassivePropertyValues array is the owner key, so Expire can remove all of
                // these values in one call.
                _propertyValues.AddValue(config.PassivePropertyValues, pv);
            }
        }

        public void Refresh()
        {
            // Restarts the active time without changing the status, which extends an active power.
            _elapsedTime = 0.0f;
        }

        public void UpdateElapsedTime(float time)
        {
            _elapsedTime = time;
        }

        public void Activate()
        {
            // Only an Inactive power can activate, so a power that is active, on cooldown or
            // expired is refused with an error.
            if(_status != StatusType.Inactive)
            {
                Debug.LogError("Cannot activate a non-inactive (" + _status + ") power");
                return;
            }

            foreach(var pv in _config.ActivePropertyValues)
            {
                // The ActivePropertyValues array is the owner, so Deactivate strips these values
                // in one call.
                _propertyValues.AddValue(_config.ActivePropertyValues, pv);
            }

            _status = StatusType.Active;
            foreach(var effect in _effects)
            {
                effect.OnActivated();
            }
            _elapsedTime = 0.0f;
        }

        public void Deactivate()
        {
            foreach (var effect in _effects)
            {
                effect.OnDeactivated();
            }

            // Runs for any status; removing values that were never added changes nothing.
            _propertyValues.RemoveAllFromOwner(_config.ActivePropertyValues);

            // A permanent, non-passive power that was not Inactive goes on cooldown; every other
            // case ends Inactive. _cooldownTimer is not reset here; the timeout path in
            // UpdatePower resets it after this call.
            if (_config.DurationType == DurationType.Permanent && _config.ActivationType != ActivationType.Passive && _status != StatusType.Inactive)
            {
                _status = StatusType.OnCooldown;
            }
            else
            {
                _status = StatusType.Inactive;
            }

            OnDeactivated.Invoke();
        }

        public void UpdatePower()
        {
            if(_status == StatusType.Active)
            {
                _elapsedTime += Time.deltaTime;
                foreach (var effect in _effects)
                {
                    effect.OnUpdated();
                }

                // Past the duration, a permanent non-passive power deactivates and starts its
                // cooldown from zero, and an ExpireAfterDuration power expires. A permanent
                // passive power stays Active while its timer keeps running.
                if (_elapsedTime > _config.BaseDuration)
                {
                    if (_config.DurationType == DurationType.Permanent && _config.ActivationType != ActivationType.Passive)
                    {
                        Deactivate();
                        _status = StatusType.OnCooldown;
                        _cooldownTimer = 0.0f;
                    }
                    else if(_config.DurationType == DurationType.ExpireAfterDuration)
                    {
                        Expire();
                    }
                }
            }
            else if(_status == StatusType.OnCooldown)
            {
                _cooldownTimer += Time.deltaTime;
                // Cooldown ends once the timer passes BaseCooldown; the power then waits for a new
                // Activate.
                if(_cooldownTimer > _config.BaseCooldown)
                {
                    _status = StatusType.Inactive;
                }
            }
        }

        public void Expire()
        {
            if (_status == StatusType.Active)
            {
                // Deactivating first strips the active values and notifies the effects before they
                // are destroyed.
                Deactivate();
            }
            // No method here moves a power out of Expired, and PowerSystem.UpdatePowers removes
            // powers in this state from its list.
            _status = StatusType.Expired;

            OnExpired.Invoke();

            foreach (var effect in _effects)
            {
                effect.OnDestroyed();
                Destroy(effect.gameObject);
            }

            // Passive values last until expiry and are removed only here.
            _propertyValues.RemoveAllFromOwner(_config.PassivePropertyValues);
        }

    }
}
