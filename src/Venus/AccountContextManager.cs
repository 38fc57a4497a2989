/*
 * Dismisses the account view by running the callback stored in an AccountContextState, and does
 * nothing when it is null.
 */
using UnityEngine;
using UnityEngine.Events;
using NORLAFEN.Components.UI;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;

namespace NORLAFEN.Venus
{
	public class AccountContextManager : MonoBehaviour
	{

		public void DismissView(AccountContextState state)
		{
			if (state.Callback != null)
			{
				state.Callback();
			}
		}
	}
}
