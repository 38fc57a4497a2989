/*
 * Configurable pickup-collection criteria asset. It narrows the counted pickups by entity type and
 * colour, on top of the run rules it inherits, and builds an EventTrackerPickupCollected wired to
 * its dependencies asset.
 */
using NORLAFEN.Common;
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(fileName = "Criteria_PickupCollected", menuName = "Venus/Events Tracker/Event Criteria/Pickup Collected")]
    public class EventCriteriaPickupCollected : EventCriteriaOnRuns
    {
        /// <summary>
        /// Any acts as a wildcard in the criteria and also as the fallback for colours that
        /// ConvertToPickupColors doesn't map.
        /// </summary>
        public enum PickupColors
        {
            Any,
            Rainbow,
            Red,
            Yellow,
            Green,
            Blue,
            Purple
        }


        [Header("Pickups Related Criteria")]
        [InspectorHelpBox("Leaving the type field empty it means that any pickup type will be considered valid.", InspectorHelpBoxAttribute.MessageTypes.Info)]
        [SerializeField]
        private EntityType _type = null;
        [SerializeField]
        private PickupColors _color = PickupColors.Any;
        [Header("Dependencies")]
        [SerializeField]
        private EventDependenciesPickupCollected _dependencies = null;


        public EventDependenciesPickupCollected Dependencies => _dependencies;
        public PickupColors Color => _color;
        public EntityType Type => _type;


        /// <summary>
        /// Maps each listed ColorType to the PickupColors value of the same name. Any other
        /// ColorType becomes Any, which only matches criteria whose colour is itself Any.
        /// </summary>
        public PickupColors ConvertToPickupColors(ColorType color)
        {
            switch (color)
            {
                case ColorType.Rainbow: return PickupColors.Rainbow;
                case ColorType.Red: return PickupColors.Red;
                case ColorType.Yellow: return PickupColors.Yellow;
                case ColorType.Green: return PickupColors.Green;
                case ColorType.Blue: return PickupColors.Blue;
                case ColorType.Purple: return PickupColors.Purple;
                default: return PickupColors.Any;
            }
        }

        /// <summary>
        /// Fails fast with EventDependenciesRequiredException when no dependencies asset is
        /// assigned, since the tracker subscribes to channels on that asset in its constructor.
        /// </summary>
        public override EventTracker GetTracker()
        {
            if (_dependencies == null)
            {
                throw new EventDependenciesRequiredException(typeof(EventTrackerPickupCollected), typeof(EventDependenciesPickupCollected));
            }

            return new EventTrackerPickupCollected(this, _dependencies);
        }
    }
}
