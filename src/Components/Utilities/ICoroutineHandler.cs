using System.Collections;
using UnityEngine;

namespace NORLAFEN.Components.Utilities
{
	/// <summary>
	/// Wraps Unity's version. The Unity version will eventually be replaced and
	/// we don't want to have hard dependencies on Unity.
	/// </summary>
	public interface ICoroutineHandler
	{
		/// <summary>
		/// Starts the coroutine.
		/// </summary>
		/// <param name="coroutine">Coroutine.</param>
		void StartCoroutine( IEnumerator coroutine );
	}
}
