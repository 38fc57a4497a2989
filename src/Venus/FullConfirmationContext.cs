using System;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
	public class FullConfirmationContext : StateInfo
	{
		/// <summary>
		/// OkDismiss shows the Ok button plus the close button.
		/// </summary>
		public enum PopupType
		{
			YesNo,
			OkDismiss,
			Ok,
			Dismiss
		}

		public enum PopupResult
		{
			Confirmed,
			Dismissed
		}

		public PopupType Type;

		public string Header = string.Empty;
		public string Message = string.Empty;

		/// <summary>
		/// Automatically close the window when a button is pressed. Ensure OnDone is used to unsubscribe otherwise
		/// this could cause a memory leak.
		/// </summary>
		public bool AutoGoBack = true;

		/// <summary>
		/// Set to null when the popup hides, so assign it for each showing.
		/// </summary>
		public Action<PopupResult> OnDone;
	}
}
