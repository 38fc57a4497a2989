/*
 * Counts energy spent. Each consumption event adds its amount to progress immediately, forced so
 * it accumulates across events even when one amount alone is below the target; Dispose removes the
 * channel subscription.
 */
namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public class EventTrackerEnergyUsed : EventTracker
    {
        private EventCriteriaEnergyUsed _criteria = null;


        public EventTrackerEnergyUsed(EventCriteriaEnergyUsed criteria)
        {
            _criteria = criteria;
            _criteria.Dependencies.EnergyConsumed.OnTriggered += this.OnEnergyConsumed;
        }

        ~EventTrackerEnergyUsed()
        {
            Dispose();
        }

        public override void Dispose()
        {
            _criteria.Dependencies.EnergyConsumed.OnTriggered -= this.OnEnergyConsumed;

            base.Dispose();
        }



        private void OnEnergyConsumed(EventChannelEnergyConsumed.EventArgs args)
        {
            IncrementalUpdate(args.Amount, true);
        }
    }
}
