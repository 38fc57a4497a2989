/*
 * Links one tracker to a target and a stored progress record. Incremental updates add to the
 * record and value updates overwrite it; either applies only when forced or when the update alone
 * reaches the target. Reaching the target clamps progress, detaches from the tracker and raises
 * completion. Dispose detaches and also disposes the tracker.
 */
using System;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public class TrackedEvent : IDisposable
    {
        public delegate void OnUpdated(TrackedEvent tracked);
        public event OnUpdated Event_OnCompleted;
        public event OnUpdated Event_OnUpdated;


        private TrackedEvent()
        { }

        public TrackedEvent(EventTracker tracker, int target, EventProgress progress)
        {
            Tracker = tracker;
            Target = target;
            Progress = progress;

            Tracker.Event_OnIncrementalUpdate += OnTrackerIncrementalUpdated;
            Tracker.Event_OnValueUpdate += OnTrackerValueUpdated;
        }

        ~TrackedEvent()
        {
            Dispose();
        }


        public bool Completed => Progress.Progress >= Target;
        public int Target { get; private set; } = 0;
        public EventTracker Tracker { get; private set; } = null;
        public EventProgress Progress { get; private set; } = null;


        public void Dispose()
        {
            if (Tracker != null)
            {
                Tracker.Event_OnIncrementalUpdate -= OnTrackerIncrementalUpdated;
                Tracker.Event_OnValueUpdate -= OnTrackerValueUpdated;
                Tracker.Dispose();
            }

            Event_OnCompleted = null;
            Event_OnUpdated = null;
        }



        /// <summary>
        /// Example: with a target of 10 and 8 stored, a forced update of 5 gives 13, which is then
        /// clamped to 10 and completes; an unforced update of 5 is ignored.
        /// </summary>
        private void OnTrackerIncrementalUpdated(EventTracker tracker, int update, bool forceUpdate)
        {
            if (forceUpdate || update >= Target)
            {
                Progress.Progress += update;
                FinalizeTrackerUpdate(tracker);
            }
        }

        private void OnTrackerValueUpdated(EventTracker tracker, int update, bool forceUpdate)
        {
            if (forceUpdate || update >= Target)
            {
                Progress.Progress = update;
                FinalizeTrackerUpdate(tracker);
            }
        }

        /// <summary>
        /// Subscribers to the update event see the unclamped value. Clamping and detaching follow,
        /// so no later tracker update can change a completed record.
        /// </summary>
        private void FinalizeTrackerUpdate(EventTracker tracker)
        {
            this.Event_OnUpdated?.Invoke(this);

            if (Progress.Progress >= Target)
            {
                Progress.Progress = Target;
                Tracker.Event_OnIncrementalUpdate -= OnTrackerIncrementalUpdated;
                Tracker.Event_OnValueUpdate -= OnTrackerValueUpdated;

                this.Event_OnCompleted?.Invoke(this);
            }
        }
    }
}
