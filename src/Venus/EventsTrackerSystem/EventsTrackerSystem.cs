/*
 * Owns the list of tracked events and keeps stored progress saved. Initialize loads progress
 * before a subclass fills the list, then subscribes to every entry. Each update or completion
 * saves, and completion also unsubscribes from that entry. Dispose saves once more, disposes every
 * entry and drops the list, so a second call does nothing.
 */
using NORLAFEN.Common;
using System.Collections.Generic;
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public abstract class EventsTrackerSystem : ScriptableObjectSystem
    {
        protected List<TrackedEvent> _trackedEvents = null;


        protected abstract void PopulateTrackedEvents();
        protected abstract void LoadProgress();
        protected abstract void SaveProgress();



        public void Initialize()
        {
            LoadProgress();

            _trackedEvents = new List<TrackedEvent>();
            PopulateTrackedEvents();

            foreach (TrackedEvent tracked in _trackedEvents)
            {
                tracked.Event_OnUpdated += OnEventUpdated;
                tracked.Event_OnCompleted += OnEventCompleted;
            }
        }

        public virtual void Dispose()
        {
            if (_trackedEvents != null)
            {
                SaveProgress();

                foreach (TrackedEvent tracked in _trackedEvents)
                {
                    tracked.Dispose();
                }

                _trackedEvents = null;
            }
        }


        protected virtual void OnEventUpdated(TrackedEvent tracked)
        {
            SaveProgress();
        }

        /// <summary>
        /// TrackedEvent raises its update event just before this one, so a completion saves twice,
        /// the second time with progress clamped to the target.
        /// </summary>
        protected virtual void OnEventCompleted(TrackedEvent tracked)
        {
            tracked.Event_OnUpdated -= OnEventUpdated;
            tracked.Event_OnCompleted -= OnEventCompleted;

            SaveProgress();
        }
    }
}
