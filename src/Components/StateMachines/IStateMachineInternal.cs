/*
 * Declares callbacks a machine gets when a state or trigger is added or a trigger's state changes.
 */
using UnityEngine;

namespace NORLAFEN.Components.StateMachines
{
	public interface IStateMachineInternal
	{
		void NotifyStateAdded( State state );
		void NotifyTriggerAdded( Trigger trigger );
		void NotifyTriggerStateChanged( Trigger trigger );
	}
}
