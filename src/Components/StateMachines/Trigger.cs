/*
 * Represents a boolean flag owned by one StateMachine. The machine registers it on construction
 * and is notified each time its value actually changes, so setting a trigger can immediately cause
 * a transition.
 */
using System;

namespace NORLAFEN.Components.StateMachines
{
    public class Trigger
    {
        // Public variables
        public readonly string Name;
        public readonly StateMachine ParentStateMachine;

        public bool IsSet { get; private set; }

        // Constructor
        public Trigger(StateMachine machine, string name)
        {
            if (machine == null)
            {
                throw new ArgumentNullException(nameof(machine), $"Trigger \"{name}\" must belong to a valid StateMachine!");
            }

            Name = name;
            ParentStateMachine = machine;
            ((IStateMachineInternal)ParentStateMachine).NotifyTriggerAdded(this);
        }

        public void Set()
        {
            ChangeState(true);
        }

        public void Reset()
        {
            ChangeState(false);
        }

        private void ChangeState(bool isSet)
        {
            // Setting a trigger that is already set, or resetting one that is already cleared,
            // sends no notification.
            if (isSet == IsSet)
            {
                return;
            }

            IsSet = isSet;
            ((IStateMachineInternal)ParentStateMachine).NotifyTriggerStateChanged(this);
        }
    }
}
