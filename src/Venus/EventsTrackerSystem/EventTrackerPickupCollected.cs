/*
 * Counts pickups toward the run delta held by EventTrackerOnRuns, subscribing to the pickup
 * channel for its whole lifetime.
 */
namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public class EventTrackerPickupCollected : EventTrackerOnRuns
    {
        public EventTrackerPickupCollected(EventCriteriaPickupCollected criteria, EventDependenciesPickupCollected dependencies) : base(criteria, dependencies)
        {
            (_dependencies as EventDependenciesPickupCollected).PickupCollected.OnTriggered += PickupCollectedListener;
        }

        ~EventTrackerPickupCollected()
        {
            Dispose();
        }

        public override void Dispose()
        {
            (_dependencies as EventDependenciesPickupCollected).PickupCollected.OnTriggered -= PickupCollectedListener;

            base.Dispose();
        }



        /// <summary>
        /// A pickup counts when the criteria's type is unset or matches, and the criteria's colour
        /// is Any or equals the converted pickup colour. For example, Red criteria ignore a Blue
        /// pickup and any colour that converts to Any.
        /// </summary>
        protected void PickupCollectedListener(EventChannelEntityPickedUp.EventArgs args)
        {
            EventCriteriaPickupCollected criteria = _criteria as EventCriteriaPickupCollected;
            EventCriteriaPickupCollected.PickupColors pickFilter = criteria.ConvertToPickupColors(args.Color);

            if (criteria.Type == null || args.Type == criteria.Type)
            {
                if (criteria.Color == EventCriteriaPickupCollected.PickupColors.Any || pickFilter == criteria.Color)
                {
                    _deltaProgress++;
                }
            }
        }
    }
}
