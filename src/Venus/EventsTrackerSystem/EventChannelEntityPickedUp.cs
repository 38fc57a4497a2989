/*
 * Event channel asset whose payload pairs an entity type with a color; instances are created from
 * the asset menu.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.RunnerCore.Entities;

namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(menuName = "Venus/Events Tracker/Event Channels/Entity Picked Up")]
    public class EventChannelEntityPickedUp : EventChannel<EventChannelEntityPickedUp.EventArgs>
    {
        public struct EventArgs
        {
            public ColorType Color;
            public EntityType Type;
        }
    }
}
