using UnityEngine.Events;

namespace NORLAFEN.Components.Events
{
    /// <summary>
    /// A UnityEvent that counts the listeners added to it. When listening is required, invoking it before any
    /// listener was added throws a ListenerRequiredException.
    /// </summary>
    public class CountableUnityEvent : UnityEvent
    {
        private readonly bool _isListeningRequired;

        public CountableUnityEvent() : this(false)
        {
        }

        public CountableUnityEvent(bool isListeningRequired)
        {
            _isListeningRequired = isListeningRequired;
        }

        public int ListenerCount { get; private set; }

        public new void AddListener(UnityAction call)
        {
            base.AddListener(call);
            ListenerCount++;
        }

        public new void Invoke()
        {
            ListenerRequiredException.ThrowIfRequired(_isListeningRequired, ListenerCount);
            base.Invoke();
        }
    }

    /// <summary>The one-argument <see cref="CountableUnityEvent"/>.</summary>
    public class CountableUnityEvent<T> : UnityEvent<T>
    {
        private readonly bool _isListeningRequired;

        public CountableUnityEvent() : this(false)
        {
        }

        public CountableUnityEvent(bool isListeningRequired)
        {
            _isListeningRequired = isListeningRequired;
        }

        public int ListenerCount { get; private set; }

        public new void AddListener(UnityAction<T> call)
        {
            base.AddListener(call);
            ListenerCount++;
        }

        public new void Invoke(T arg0)
        {
            ListenerRequiredException.ThrowIfRequired(_isListeningRequired, ListenerCount);
            base.Invoke(arg0);
        }
    }
}
