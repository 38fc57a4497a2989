/*
 * Base tracker that reports changes through two events: incremental updates meant to be added to
 * stored progress, and value updates meant to replace it.
 */
using System;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public abstract class EventTracker : IDisposable
    {
        public delegate void OnUpdated(EventTracker tracker, int update, bool forceUpdate);
        public event OnUpdated Event_OnIncrementalUpdate;
        public event OnUpdated Event_OnValueUpdate;
        


        public virtual void Dispose()
        {
            Event_OnIncrementalUpdate = null;
            Event_OnValueUpdate = null;
        }



        /// <summary>
        /// A zero update raises nothing, so trackers can report an empty delta without effect; the
        /// same holds for ValueUpdate.
        /// </summary>
        protected void IncrementalUpdate(int update, bool forceUpdate)
        {
            if (update != 0)
            {
                this.Event_OnIncrementalUpdate?.Invoke(this, update, forceUpdate);
            }
        }

        protected void ValueUpdate(int update, bool forceUpdate)
        {
            if (update != 0)
            {
                this.Event_OnValueUpdate?.Invoke(this, update, forceUpdate);
            }
        }

        /// <summary>
        /// Empty hook; subclasses override it to clear their per-run state.
        /// </summary>
        protected virtual void ResetInternalState()
        { }
    }
}
