/*
 * Ticks registered state machines from a singleton component. Unity calls its Update each frame,
 * and that calls Update on each machine in registration order. Registering a machine twice has no
 * effect, and unregistering an unknown machine does nothing.
 */
using NORLAFEN.Components.Utilities;
using System;
using System.Collections.Generic;

namespace NORLAFEN.Components.StateMachines
{
    public class StateMachineScheduler : SingletonMonoBehaviour<StateMachineScheduler>
    {
        // Public variables
        public int RegisteredMachinesCount { get { return _machines.Count; } }

        // Private variables
        private List<StateMachine> _machines = new List<StateMachine>();

        // Public methods
        public void RegisterStateMachine(StateMachine machine)
        {
            if (IsRegistered(machine))
            {
                return;
            }

            _machines.Add(machine);
        }

        public void UnregisterStateMachine(StateMachine machine)
        {
            if (!IsRegistered(machine))
            {
                return;
            }

            _machines.Remove(machine);
        }

        public bool IsRegistered(StateMachine machine)
        {
            return _machines.Contains(machine);
        }

        public StateMachine GetRegisteredMachine(int index)
        {
            // Out-of-range indices return null instead of throwing; with three machines, indices 0
            // to 2 are valid and 3 gives null.
            if (index < 0 || RegisteredMachinesCount <= index)
            {
                return null;
            }

            return _machines[index];
        }

        // Private methods
        private void Update()
        {
            foreach (var machine in _machines)
            {
                machine.Update();
            }
        }
    }
}
