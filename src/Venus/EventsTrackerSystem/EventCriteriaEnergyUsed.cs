/*
 * Criteria asset with a single dependencies reference, from which it builds an energy-used
 * tracker; building throws when that reference is unset.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(
        fileName = "Criteria_EnergyUsed",
        menuName = "Venus/Events Tracker/Event Criteria/Energy Used")]
    public class EventCriteriaEnergyUsed : EventCriteria
    {
        [Header("Dependencies")]
        [SerializeField]
        private EventDependenciesEnergyUsed _dependencies;

        public EventDependenciesEnergyUsed Dependencies { get { return _dependencies; } }

        public override EventTracker GetTracker()
        {
            if (_dependencies == null)
            {
                throw new EventDependenciesRequiredException(
                    typeof(EventTrackerEnergyUsed),
                    typeof(EventDependenciesEnergyUsed));
            }

            // Each call returns a new tracker built from this asset.
            return new EventTrackerEnergyUsed(this);
        }
    }
}
