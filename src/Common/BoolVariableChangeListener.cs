/*
 * Forwards a BoolVariable's changes to three inspector events: one that takes the value, one for
 * true and one for false. It subscribes in OnEnable and unsubscribes in OnDisable, so only enabled
 * instances react. It can also replay the current value when enabled.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    public class BoolVariableChangeListener : MonoBehaviour
    {
        [SerializeField] BoolVariable _variable;
        [SerializeField] UnityEventBool _onChanged;

        [SerializeField] UnityEvent _onTrue;
        [SerializeField] UnityEvent _onFalse;
        
        [Tooltip("Triggers OnChanged and either OnTrue or OnFalse on enable")]
        [SerializeField] bool _triggerOnEnable = true;

        private void OnEnable()
        {
            if(_variable != null)
            {
                _variable.OnChanged.AddListener(Variable_OnChanged);
                if (_triggerOnEnable)
                {
                    // Replays the current value through all three events even though nothing
                    // changed, so the targets start in step with the variable.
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

        void Variable_OnChanged(bool value)
        {
            _onChanged.Invoke(value);
            if (value)
            {
                _onTrue.Invoke();
            }
            else
            {
                _onFalse.Invoke();
            }
        }
    }
}
