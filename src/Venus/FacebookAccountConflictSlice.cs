/*
 * Presents a Facebook account conflict and reports the player's choice, Cancel or SwitchAccount.
 * The choice goes through the callback in a Context, which is read from the slice's navigation
 * context each time the slice prepares to show.
 */
namespace NORLAFEN.Venus
{
	using NORLAFEN.Common;
	using NORLAFEN.Components.UI;
	using System;
	using UnityEngine;

	[RequireComponent(typeof(Slice))]
	public class FacebookAccountConflictSlice : MonoBehaviour
	{
		public class Context : StateInfo
		{
			public Action<FacebookProvider.ConflictChoiceType> ChoiceSelected;
		}

		[SerializeField]
		private NORLAFENButton _switchAccountButton = null;
		[SerializeField]
		private NORLAFENButton _cancelButton = null;

		private Context _context = null;

		private Slice _slice = null;

		private void Awake()
		{
			_switchAccountButton.OnClick.AddListener(SwitchAccount_OnClick);
			_cancelButton.OnClick.AddListener(CancelButton_OnClick);

			_slice = GetComponent<Slice>();
			_slice.OnPrepareShow += Slice_OnPrepareShow;
		}

		private void Slice_OnPrepareShow()
		{
			_context = _slice.NavigationContext.Get<Context>();
		}

		private void CancelButton_OnClick()
		{
			// The callback is invoked directly, so both buttons rely on the show handler having
			// set _context first.
			_context.ChoiceSelected(FacebookProvider.ConflictChoiceType.Cancel);
		}

		private void SwitchAccount_OnClick()
		{
			_context.ChoiceSelected(FacebookProvider.ConflictChoiceType.SwitchAccount);
		}
	}
}
