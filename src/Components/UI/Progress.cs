/*
 * A base for progress displays. It holds a value kept within a configurable minimum and maximum,
 * optionally rounded to whole numbers, and exposes it both raw and normalized to 0..1. Every
 * write, raw or normalized, goes through Set, which clamps and rounds. If the value actually
 * changed and the option is on, Set then refreshes the visuals through the animated path.
 * Subclasses supply Initialize and the immediate and animated visual updates, and Awake calls
 * Initialize only when the flag is set.
 */
using UnityEngine;

using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.UI
{
    public abstract class Progress : MonoBehaviour
    {
        [SerializeField]
        private bool _isInitializeOnAwake;

        [SerializeField]
        private float _minimumValue;

        [SerializeField]
        private float _maximumValue = 1;

        [SerializeField]
        private bool _isWholeNumbers;

        [Tooltip("Can be set to true for elements that we always want to reflect current progress value - i.e. we don't want to manually control when this is updated visually.")]
        [SerializeField]
        private bool _updateVisualsOnValueChanged;
        
        /// <summary>
        /// Starts at 0 regardless of the minimum until the first write.
        /// </summary>
        private float _value;

        protected bool _isInitialized;

        private void Awake()
        {
            if (_isInitializeOnAwake)
            {
                Initialize();
            }
        }

        public abstract void Initialize();

        public float Value
        {
            get
            {
                if (_isWholeNumbers)
                {
                    return Mathf.Round(_value);
                }

                return _value;
            }
            set { Set(value); }
        }

        public float ValueNormalized
        {
            get
            {
                // Guards against an empty or inverted range. Either case returns 0 with a warning
                // instead of dividing by a zero or negative span.
                if (Mathf.Approximately(_minimumValue, _maximumValue))
                {
                    Log.UI.LogWarningFormat(gameObject, "Minimum setting equals Maximum for this progress, this is not allowed - will return 0");
                    return 0;
                }
                
                if (_minimumValue > _maximumValue)
                {
                    Log.UI.LogWarningFormat(gameObject, "Minimum setting is larger than Maximum for this progress, this is not allowed - will return 0");
                    return 0;
                }
                return Mathf.InverseLerp(_minimumValue, _maximumValue, _value);
            }
            // Mathf.Lerp clamps its input to 0..1. For example, with min 0, max 10 and whole
            // numbers on, 0.37 gives 3.7, and Set then stores 4.
            set { Set(Mathf.Lerp(_minimumValue, _maximumValue, value)); }
        }

        private float ClampBetweenMinMax(float input)
        {
            float retVal = Mathf.Clamp(input, _minimumValue, _maximumValue);
            if (_isWholeNumbers)
            {
                retVal = Mathf.Round(retVal);
            }
            return retVal;
        }

        private void Set(float input)
        {
            float validValue = ClampBetweenMinMax(input);
            // Writing the value already stored returns early, so visuals are refreshed only on a
            // real change.
            if (_value == validValue)
            {
                return;
            }

            _value = validValue;

            if (_updateVisualsOnValueChanged)
            {
                // Calls the parameterless overload, so automatic refreshes always take the
                // animated path.
                UpdateVisuals();
            }
        }

        public void UpdateVisuals(bool updateImmediate = false)
        {
            if (updateImmediate)
            {
                UpdateVisualsImmediate();
            }
            else
            {
                UpdateVisualsAnimated();
            }
        }

        protected abstract void UpdateVisualsImmediate();
        protected abstract void UpdateVisualsAnimated();
    }
}
