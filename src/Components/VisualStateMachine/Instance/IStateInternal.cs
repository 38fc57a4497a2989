/*
 * Declares what a state offers its machine. It can look up the first valid transition or null, or
 * a transition by target state name. It also takes entry and exit with a transition, updates, and
 * setters for its ID, transitions and behaviours.
 */
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Instance
{
	public interface IStateInternal
	{
		Transition GetValidTransitionOrNull( );
		Transition GetTransitionTo( string targetState );
		void Entry( Transition transition );
		void Exit( Transition transition );
		void Update( );

		void SetID( string id );
		void SetTransitions( Transition[ ] transitions );
		void SetBehaviours( StateBehaviour[ ] behaviours );
	}
}
