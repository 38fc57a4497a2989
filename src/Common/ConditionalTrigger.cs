/*
 * Execute runs each trigger's action, in array order, when its BoolVariable equals the expected
 * value. A trigger without a variable always fires, and several triggers can fire in one call.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    public class ConditionalTrigger : MonoBehaviour
    {
        [System.Serializable]
        public class Trigger
        {
            public BoolVariable Variable;
            public bool Value;
            public UnityEvent Action;
        }
        
        [SerializeField] Trigger[] _triggers;

        public void Execute()
        {
            foreach (var trigger in _triggers)
            {
                if (trigger.Variable == null || trigger.Variable.Value == trigger.Value)
                {
                    trigger.Action.Invoke();
                }
            }
        }
    }
}
