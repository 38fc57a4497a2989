/*
 * Dependencies for the energy tracker: only the channel that reports how much energy was consumed.
 */
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(fileName = "Dependencies_EnergyUsed", menuName = "Venus/Events Tracker/Event Dependencies/Energy Used")]
    public class EventDependenciesEnergyUsed : EventDependencies
    {
        [Header("Events")]
        public EventChannelEnergyConsumed EnergyConsumed = null;
    }
}
