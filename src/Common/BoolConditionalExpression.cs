/*
 * Runs one of two UnityEvents, chosen by a BoolVariable's current value, each time Evaluate is
 * called. With no variable assigned it logs an error and runs neither.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    public class BoolConditionalExpression : MonoBehaviour
    {
        [SerializeField] private BoolVariable _variable;

        [SerializeField] private UnityEvent _onTrue;
        [SerializeField] private UnityEvent _onFalse;

        public void Evaluate()
        {
            if (_variable == null)
            {
                Debug.LogError("Missing variable reference");
                return;
            }

            if (_variable.Value)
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
