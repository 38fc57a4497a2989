/*
 * Declares a container that holds a read-write Json string beside a read-only collection of
 * runtime references.
 */
using UnityEngine;
using NORLAFEN.Components.VisualStateMachine.Schematic;

namespace NORLAFEN.Components.VisualStateMachine.Instance
{
	public interface IStateMachineSchematicContainerInternal
	{
		string Json { get; set; }
		RuntimeReferenceCollection References { get; }
	}
}
