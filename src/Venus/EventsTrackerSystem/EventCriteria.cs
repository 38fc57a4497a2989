/*
 * Base asset for criteria; each subclass builds the tracker that checks it.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public abstract class EventCriteria : ScriptableObject
    {
        public abstract EventTracker GetTracker();
    }
}
