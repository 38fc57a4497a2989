/*
 * Invoker event type used for 3D trigger callbacks carrying a Collider.
 */
namespace NORLAFEN.Components.Events
{
    [System.Serializable]
    public class ColliderInvokerEvent : BaseInvokerEvent
    {
    }
}
