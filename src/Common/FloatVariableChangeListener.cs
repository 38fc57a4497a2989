/*
 * Forwards a FloatVariable's changes to an inspector event while enabled. It subscribes in
 * OnEnable, unsubscribes in OnDisable, and can push the current value when enabled.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    public class FloatVariableChangeListener : MonoBehaviour
    {
        [SerializeField] private FloatVariable _variable;
        [SerializeField] private UnityEventFloat _onChanged;
        
        [Tooltip("Triggers OnChanged when enabled")]
        [SerializeField] private bool _triggerOnEnable = true;

        /// <summary>
        /// Setting this while enabled leaves the old subscription in place. Disable the component,
        /// set the variable, then re-enable it so the hooks move to the new variable.
        /// </summary>
        public FloatVariable Variable
        {
            get => _variable;
            set => _variable = value;
        }

        private void OnEnable()
        {
            if(_variable != null)
            {
                _variable.OnChanged.AddListener(Variable_OnChanged);

                if (_triggerOnEnable)
                {
                    Variable_OnChanged(_variable.Value);
                }
            }
        }

        private void OnDisable()
        {
            if (_variable != null)
            {
                _variable.OnChanged.RemoveListener(Variable_OnChanged);
            }
        }

        private void Variable_OnChanged(float value)
        {
            _onChanged.Invoke(value);
        }
    }
}
