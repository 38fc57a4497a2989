/*
 * Declares one call that takes an Action to be run on the main thread.
 */
using System;
using UnityEngine;

namespace NORLAFEN.Gamespark
{
	public interface IGamesparkExecutor
	{
		void ExecuteOnMainThread( Action action );
	}
}
