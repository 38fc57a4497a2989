/*
 * Declares machine hooks for parameter changes and the initial state, plus setters for its ID, its
 * states and its Parameter array.
 */
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Instance
{
	public interface IStateMachineInternal
	{
		void NotifyParameterChanged( );
		void InitializeState( State initialState );

		void SetID( string id );
		void SetStates( State[ ] states );
		void SetParameters( Parameter[ ] conditions );
	}
}
