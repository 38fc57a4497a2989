namespace NORLAFEN.Components.Events
{
    [System.Serializable]
    public class AnimationInvokerEvent : BaseInvokerEvent
    {
    }
}
