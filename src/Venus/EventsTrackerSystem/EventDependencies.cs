/*
 * Empty base for assets that hold the systems and event channels trackers subscribe to.
 */
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public abstract class EventDependencies : ScriptableObject
    {
    }
}
