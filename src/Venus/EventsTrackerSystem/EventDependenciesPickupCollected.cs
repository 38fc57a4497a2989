/*
 * Run dependencies plus the channel that reports each picked-up entity with its type and colour.
 */
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(fileName = "Dependencies_PickupCollected", menuName = "Venus/Events Tracker/Event Dependencies/Pickup Collected")]
    public class EventDependenciesPickupCollected : EventDependenciesOnRun
    {
        public EventChannelEntityPickedUp PickupCollected = null;
    }
}
