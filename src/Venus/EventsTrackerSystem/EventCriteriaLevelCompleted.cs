/*
 * Criteria asset for level-completion goals. It chooses between endless runs only and multiple
 * runs, sets whether already completed levels count, and holds a no-revive flag. It builds a
 * level-completed tracker from itself and throws when the dependencies asset is missing.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(
        fileName = "Criteria_LevelCompleted",
        menuName = "Venus/Events Tracker/Event Criteria/Level Completed")]
    public class EventCriteriaLevelCompleted : EventCriteria
    {
        /// <summary>
        /// The explicit values matter because Unity serializes enums by their integer value, so
        /// renumbering would change what saved assets select.
        /// </summary>
        public enum Contexts
        {
            EndlessRunsOnly = 0,
            MultipleRuns = 1,
        }

        public enum LevelStatus
        {
            AllowAlreadyCompletedLevels = 0,
            OnlyNotYetCompletedLevels = 1
        }

        [SerializeField]
        protected bool _noRevive;

        [Header("Dependencies")]
        [SerializeField]
        private EventDependenciesLevelCompleted _dependencies;

        /// <summary>
        /// New assets default to multiple runs and to counting only levels that were not completed
        /// before.
        /// </summary>
        [Header("Run Related Criteria")]
        [SerializeField]
        protected Contexts _context = Contexts.MultipleRuns;

        [SerializeField]
        protected LevelStatus _status = LevelStatus.OnlyNotYetCompletedLevels;

        public bool NoRevive { get { return _noRevive; } }

        public Contexts Context { get { return _context; } }

        public LevelStatus Status { get { return  _status; } }

        public EventDependenciesLevelCompleted Dependencies { get { return _dependencies; } }

        public override EventTracker GetTracker()
        {
            if (_dependencies == null)
            {
                throw new EventDependenciesRequiredException(
                    typeof(EventTrackerLevelCompleted),
                    typeof(EventDependenciesLevelCompleted));
            }

            return new EventTrackerLevelCompleted(this);
        }
    }
}
