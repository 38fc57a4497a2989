/*
 * Declares setters that bind a state behaviour to its owning State, a unique ID and the
 * machine-enabled flag.
 */
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Instance
{
	public interface IStateBehaviourInternal
	{
		void SetOwner( State owner );
		void SetUniqueID( string id );
		void SetStateMachineEnabled( bool enabled );
	}
}
