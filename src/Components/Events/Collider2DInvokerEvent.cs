/*
 * Invoker event type used for 2D trigger callbacks carrying a Collider2D.
 */
namespace NORLAFEN.Components.Events
{
    [System.Serializable]
    public class Collider2DInvokerEvent : BaseInvokerEvent
    {
    }
}
