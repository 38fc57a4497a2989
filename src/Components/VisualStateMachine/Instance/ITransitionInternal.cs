/*
 * Declares transition hooks: an executed notification and setters for priority, start and end
 * State and conditions. It also looks up a Condition by ID.
 */
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Instance
{
	public interface ITransitionInternal
	{
		void NotifyExecuted( );

		void SetPriority( int priority );
		void SetStartState( State state );
		void SetEndState( State state );
		void SetConditions( Condition[ ] conditions );
		Condition GetCondition( string id );
	}
}
