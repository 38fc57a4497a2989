/*
 * Thrown by a criteria's GetTracker when its dependencies asset is unassigned; the message names
 * both the tracker type and the required type.
 */
using System;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public class EventDependenciesRequiredException : Exception
    {
        public EventDependenciesRequiredException(Type applicant, Type requested) : base($"The dependencies for the {applicant} cannot be null. A {requested} type is required.\nPlease check your EventConfig scriptable objects.") { }
    }
}
