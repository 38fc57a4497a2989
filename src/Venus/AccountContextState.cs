/*
 * Navigation state that carries the callback DismissView runs to close the account view.
 */
using NORLAFEN.Components.UI;
using System;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class AccountContextState : StateInfo
	{
		public Action Callback;
	}
}
