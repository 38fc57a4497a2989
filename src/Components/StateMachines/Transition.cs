/*
 * Describes a directed edge between two states that becomes valid once all of its required
 * triggers are set. Required triggers are added fluently through RequireTrigger. StateMachine
 * reads them by index to reset each one after the transition is taken.
 */
using NORLAFEN.Components.Logging;
using System;
using System.Collections.Generic;

namespace NORLAFEN.Components.StateMachines
{
    public class Transition
    {
        // Public variables
        public readonly string Name;

        public readonly State StartState;
        public readonly State EndState;

        /// <summary>
        /// Stored as given; this class never compares or uses it.
        /// </summary>
        public readonly int Priority;

        // Private variables
        protected List<Trigger> _requiredTriggers = new List<Trigger>();

        // Constructor
        public Transition(State startState, State endState, string name, int priority)
        {
            if (startState == null)
            {
                throw new ArgumentNullException(nameof(startState), $"Transition \"{name}\" must begin in a valid State!");
            }

            if (endState == null)
            {
                throw new ArgumentNullException(nameof(endState), $"Transition \"{name}\" must end in a valid State!");
            }

            StartState = startState;
            EndState = endState;

            Name = name;
            Priority = priority;
        }

        public int RequiredTriggerCount { get { return _requiredTriggers.Count; } }

        /// <summary>
        /// Returns this so calls can be chained; a null or already required trigger is logged as an
        /// error and skipped without breaking the chain.
        /// </summary>
        public Transition RequireTrigger(Trigger trigger)
        {
            if (trigger == null)
            {
                Log.StateMachine.LogErrorFormat("[StateMachine] Can't require a null Trigger for Transition \"{0}\"!", Name);
                return this;
            }

            if (_requiredTriggers.Contains(trigger))
            {
                Log.StateMachine.LogErrorFormat("[StateMachine] Transition \"{0}\" already requires Trigger \"{1}\"!", Name, trigger.Name);
                return this;
            }

            _requiredTriggers.Add(trigger);
            return this;
        }

        /// <summary>
        /// A transition with no required triggers is always valid, because the loop finds nothing
        /// unset.
        /// </summary>
        public bool CheckIfValid()
        {
            for (var i = 0; i < RequiredTriggerCount; i++)
            {
                if (!_requiredTriggers[i].IsSet)
                {
                    return false;
                }
            }

            return true;
        }

        public Trigger GetRequiredTrigger(int index)
        {
            // Returns null for out-of-range indices rather than throwing.
            if (index < 0 || RequiredTriggerCount <= index)
            {
                return null;
            }

            return _requiredTriggers[index];
        }

        public bool HasTrigger(Trigger trigger)
        {
            return _requiredTriggers.Contains(trigger);
        }
    }
}
