/*
 * Run dependencies plus the channel EventTrackerLevelCompleted uses to make a session valid again
 * when another run starts.
 */
using NORLAFEN.Common;
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(fileName = "Dependencies_LevelCompleted", menuName = "Venus/Events Tracker/Event Dependencies/Level Completed")]
    public class EventDependenciesLevelCompleted : EventDependenciesOnRun
    {
        public EventChannel NewRunStarted = null;
    }
}
