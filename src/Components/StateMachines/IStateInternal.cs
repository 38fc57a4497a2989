/*
 * Declares state hooks for finding a valid transition or null, for entry and exit with a
 * transition, and for updates.
 */
using UnityEngine;

namespace NORLAFEN.Components.StateMachines
{
	public interface IStateInternal
	{
		Transition GetValidTransitionOrNull( );
		void Entry( Transition transition );
		void Exit( Transition transition );
		void Update( );
	}
}
