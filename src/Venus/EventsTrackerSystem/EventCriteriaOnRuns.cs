/*
 * Run-scoped criteria settings shared by trackers that count within runs: which run context
 * applies, whether a revive voids the run, and whether a failed run still counts.
 */
using UnityEngine;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    
    public abstract class EventCriteriaOnRuns : EventCriteria
    {
        public enum Contexts
        {
            EndlessRunOnly,
            MultipleRuns,
            SingleRun
        }



        [Header("Run Related Criteria")]
        [SerializeField]
        protected Contexts _context = Contexts.SingleRun;
        [SerializeField]
        protected bool _noRevive = false;
        [SerializeField]
        protected bool _validOnRunFailure = false;


        public bool NoRevive => _noRevive;
        public bool ValidOnRunFailure => _validOnRunFailure;
        public Contexts Context => _context;
    }
}
