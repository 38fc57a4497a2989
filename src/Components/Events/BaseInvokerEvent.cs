/*
 * Base UnityEvent type carrying one object argument for all invoker events.
 */
using UnityEngine.Events;

namespace NORLAFEN.Components.Events
{
    [System.Serializable]
    public class BaseInvokerEvent : UnityEvent<object>
    {
    }
}
