using UnityEngine;

namespace NORLAFEN.Components.Events {
    public static class EventTypes {
        private static EventType _none = null;

        /// <summary>The event type that is no event: listeners added to it are never called.</summary>
        public static EventType None {
            get {
                if (_none == null) {
                    _none = ScriptableObject.CreateInstance<EventType>();
                    _none.name = "None";
                }
                return _none;
            }
        }
    }
}
