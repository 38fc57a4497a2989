/*
 * Navigation state info that carries an OnDone callback for the receiving view.
 */
using System;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
	public class SignalDoneContext : StateInfo
	{
		public Action OnDone;
	}
}
