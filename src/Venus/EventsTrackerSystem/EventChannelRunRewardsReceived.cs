/*
 * Event channel asset whose payload is a rewards collection from the run context system; instances
 * are created from the asset menu.
 */
using UnityEngine;
using NORLAFEN.Common;

namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(menuName = "Venus/Events Tracker/Event Channels/Run Rewards Received")]
    public class EventChannelRunRewardsReceived : EventChannel<EventChannelRunRewardsReceived.EventArgs>
    {
        public struct EventArgs
        {
            public RunContextSystem.RewardsCollection Rewards;
        }
    }
}
