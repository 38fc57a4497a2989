/*
 * Invoker event type for lifecycle events, carrying the invoking component.
 */
using UnityEngine.Events;

namespace NORLAFEN.Components.Events
{
    [System.Serializable]
    public class MonoBehaviourInvokerEvent : BaseInvokerEvent
    {
    }
}
