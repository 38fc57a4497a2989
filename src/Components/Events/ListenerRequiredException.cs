using System;

namespace NORLAFEN.Components.Events
{
    /// <summary>Thrown when an event that requires a listener is invoked without one.</summary>
    public class ListenerRequiredException : Exception
    {
        public ListenerRequiredException(string message) : base(message)
        {
        }

        public static void ThrowIfRequired(bool isListeningRequired, int listenerCount)
        {
            if (isListeningRequired && listenerCount == 0)
            {
                throw new ListenerRequiredException("The event requires a listener, and none was added.");
            }
        }
    }
}
