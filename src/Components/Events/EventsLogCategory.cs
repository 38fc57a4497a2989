/*
 * Log category for event code.
 */
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using UnityEngine.Events;

namespace NORLAFEN.Components.Events {
    public class EventsLogCategory : LogCategory {
        public EventsLogCategory(int categoryId) : base(categoryId) {
            // Each construction replaces the global Log.Events with the newest instance.
            Log.Events = this;
            CategoryText = "Events";
        }

        /// <summary>
        /// Supplies a single namespace prefix for the base category's callstack handling.
        /// </summary>
        public override string[] GetCallstackPrefixes() {
            return new string[] {
                "NORLAFEN.Components.Events."
            };
        }
    }
}
