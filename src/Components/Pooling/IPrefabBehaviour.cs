/*
 * Declares a single parameterless Initialize call with no result.
 */
using UnityEngine;

namespace NORLAFEN.Components.Pooling
{
	public interface IPrefabBehaviour
	{
		void Initialize( );
	}
}
