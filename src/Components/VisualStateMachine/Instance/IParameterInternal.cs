/*
 * Declares setters for a parameter's name, its ID, its parent state machine and whether that
 * machine is enabled.
 */
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Instance
{
	public interface IParameterInternal
	{
		void SetName( string name );
		void SetID( string id );
		void SetParentStateMachine( IStateMachineInternal machine );
		void SetStateMachineEnabled( bool enabled );
	}
}
