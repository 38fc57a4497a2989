/*
 * Exception that StateMachine throws when one transition check performs more than 100 transitions.
 */
using System;

namespace NORLAFEN.Components.StateMachines
{
    public class StateMachineTransitionLoopException : Exception
    {
        // Constructor
        public StateMachineTransitionLoopException(string message) : base (message) { }
    }
}
