/*
 * Defines the state machine logging category: it labels messages "StateMachine" and publishes
 * itself as Log.StateMachine, which Transition uses for its errors.
 */
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.StateMachines
{
    public class StateMachineLogCategory : LogCategory
    {
        public StateMachineLogCategory(int categoryId) : base (categoryId)
        {
            CategoryText = "StateMachine";
            Log.StateMachine = this;
        }

        public override string[] GetCallstackPrefixes()
        {
            return new string[]
            {
                "NORLAFEN.Components.StateMachines."
            };
        }
    }
}
