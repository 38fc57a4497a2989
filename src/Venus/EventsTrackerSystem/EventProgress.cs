/*
 * Serializable progress record: an ID paired with the count that TrackedEvent adds to or
 * overwrites.
 */
using System;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [Serializable]
    public class EventProgress
    {
        public string ID = null;
        public int Progress = 0;
    }
}
