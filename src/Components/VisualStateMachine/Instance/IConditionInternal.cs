/*
 * Declares one setter that gives a condition its string ID.
 */
using UnityEngine;

namespace NORLAFEN.Components.VisualStateMachine.Instance
{
	public interface IConditionInternal
	{
		void SetID( string id );
	}
}
