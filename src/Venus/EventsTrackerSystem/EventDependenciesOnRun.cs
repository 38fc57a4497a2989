/*
 * Shared dependencies for run-scoped trackers. The map system is queried for the current level's
 * endless flag and progress, and the channels mark session start and end, run success and failure,
 * and revives.
 */
using NORLAFEN.Common;
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    [CreateAssetMenu(fileName = "Dependencies_OnRun", menuName = "Venus/Events Tracker/Event Dependencies/On Run")]
    public class EventDependenciesOnRun : EventDependencies
    {
        [Header("Systems")]
        public MapSystem MapSystem = null;
        [Header("Events")]
        public EventChannel CharacterRevived = null;
        public EventChannel RunFailed = null;
        public EventChannel RunSessionFinished = null;
        public EventChannel RunSessionStarted = null;
        public EventChannel RunSucceeded = null;
    }
}
