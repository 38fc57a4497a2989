/*
 * Base type whose SetupCategory lets each entry add debug menu buttons.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
	public abstract class DebugEntry : MonoBehaviour 
	{
		public abstract void SetupCategory( DebugMenuSlice s );
	}
}
