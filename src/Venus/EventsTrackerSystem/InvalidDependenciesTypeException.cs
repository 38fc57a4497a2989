/*
 * Error naming a tracker type and the dependencies type it requires, and pointing at the
 * EventConfig assets.
 */
using System;


namespace NORLAFEN.Venus.EventsTrackerSystem
{
    public class InvalidDependenciesTypeException : Exception
    {
        public InvalidDependenciesTypeException(Type applicant, Type requested) : base($"{applicant} types require {requested} types to work.\nPlease check your EventConfig scriptable objects.") { }
    }
}
