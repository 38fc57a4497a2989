/*
 * Event channel asset whose payload is a single integer amount; instances are created from the
 * asset menu.
 */
using UnityEngine;
using NORLAFEN.Common;

namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(menuName = "Venus/Events Tracker/Event Channels/Energy Consumed")]
    public class EventChannelEnergyConsumed : EventChannel<EventChannelEnergyConsumed.EventArgs>
    {
        public struct EventArgs
        {
            public int Amount;
        }
    }
}
