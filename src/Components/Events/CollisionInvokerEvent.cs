/*
 * Invoker event type used for 3D collision callbacks carrying a Collision.
 */
namespace NORLAFEN.Components.Events
{
    [System.Serializable]
    public class CollisionInvokerEvent : BaseInvokerEvent
    {
    }
}
