/*
 * Declares a single setter for a transition schematic's integer priority.
 */
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Schematic
{
	public interface ITransitionSchematicInternal
	{
		void SetPriority( int priority );
	}
}
