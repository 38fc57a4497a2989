/*
 * Invoker event type used for 2D collision callbacks carrying a Collision2D.
 */
namespace NORLAFEN.Components.Events
{
    [System.Serializable]
    public class Collision2DInvokerEvent : BaseInvokerEvent
    {
    }
}
