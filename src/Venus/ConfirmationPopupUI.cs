/*
 * Runs a confirmation popup from a FullConfirmationContext read from the slice's navigation
 * context. When the slice shows or its context updates, the header, message and button groups are
 * set from the popup type. Each button reports Confirmed or Dismissed through the context's OnDone
 * callback, going back in navigation first if AutoGoBack is set. Hiding the slice clears OnDone.
 * Buttons left unassigned in the inspector are skipped when handlers are wired in Awake.
 */
using NORLAFEN.Components.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
	public class ConfirmationPopupUI : MonoBehaviour
	{
		// Components
		[SerializeField]
		private Slice _slice = null;

		// Controls
		[Header("Controls")]
		[SerializeField]
		private TextMeshProUGUI _headerLabel = null;

		[SerializeField]
		private TextMeshProUGUI _messageLabel = null;

		[SerializeField]
		private NORLAFENButton _yesButton = null;

		[SerializeField]
		private NORLAFENButton _noButton = null;

		[SerializeField]
		private NORLAFENButton _okButton = null;

		[SerializeField]
		private NORLAFENButton _closeButton = null;

		[SerializeField]
		private GameObject ButtonElements_YesNo = null;

		[SerializeField]
		private GameObject ButtonElements_Ok = null;

		private FullConfirmationContext _context;

		#region Unity
		private void Awake()
		{
			_slice.OnPrepareShow += Slice_OnPrepareShow;
			// The show handler is reused, so a context replaced while the popup is visible
			// refreshes the labels and buttons.
			_slice.OnUpdateContext += Slice_OnPrepareShow;
			_slice.OnPrepareHide += Slice_OnPrepareHide;

			if (_yesButton != null)
			{
				_yesButton.OnClick.AddListener(YesButton_OnClick);
			}

			if (_noButton != null)
			{
				_noButton.OnClick.AddListener(NoButton_OnClick);
			}

			if (_okButton != null)
			{
				_okButton.OnClick.AddListener(OkButton_OnClick);
			}

			if (_closeButton != null)
			{
				_closeButton.OnClick.AddListener(CloseButton_OnClick);
			}
		}

		private void Slice_OnPrepareHide()
		{
			if (_context != null)
			{
				_context.OnDone = null;
			}
		}

		private void Slice_OnPrepareShow()
		{
			_slice.NavigationContext.TryGet(out _context);

			if (_headerLabel != null)
			{
				// A null or empty header hides its label, and a shown header is uppercased.
				_headerLabel.gameObject.SetActive(!string.IsNullOrEmpty(_context.Header));
				_headerLabel.text = _context.Header?.ToUpper();
			}

			if (_messageLabel != null)
			{
				_messageLabel.gameObject.SetActive(!string.IsNullOrEmpty(_context.Message));
				_messageLabel.text = _context.Message;
			}

			if (_closeButton != null)
			{
				// OkDismiss shows both the close button and the Ok group, YesNo shows only the
				// Yes/No group, and Dismiss shows only the close button.
				bool isDismiss = _context.Type == FullConfirmationContext.PopupType.Dismiss ||
								 _context.Type == FullConfirmationContext.PopupType.OkDismiss;
				_closeButton.gameObject.SetActive(isDismiss);
			}

			if (ButtonElements_Ok != null)
			{
				bool isOkButton_Shown = _context.Type == FullConfirmationContext.PopupType.Ok ||
								 _context.Type == FullConfirmationContext.PopupType.OkDismiss;
				ButtonElements_Ok.SetActive(isOkButton_Shown);
			}
			
			if (ButtonElements_YesNo != null)
			{
				bool isYesNo_Shown = _context.Type == FullConfirmationContext.PopupType.YesNo;
				ButtonElements_YesNo.SetActive(isYesNo_Shown);
			}
		}
		#endregion

		#region Events
		private void YesButton_OnClick()
		{
			FinishPopup(FullConfirmationContext.PopupResult.Confirmed);
		}

		private void NoButton_OnClick()
		{
			FinishPopup(FullConfirmationContext.PopupResult.Dismissed);
		}

		private void OkButton_OnClick()
		{
			FinishPopup(FullConfirmationContext.PopupResult.Confirmed);
		}

		private void CloseButton_OnClick()
		{
			FinishPopup(FullConfirmationContext.PopupResult.Dismissed);
		}

		private void FinishPopup(FullConfirmationContext.PopupResult result)
		{
			// OnDone is read before GoBack because going back may run Slice_OnPrepareHide, which
			// sets OnDone to null.
			var done = _context.OnDone;

			if (_context.AutoGoBack)
			{
				UIManager.Instance.NavigationManager.GoBack();
			}

			if (done != null)
			{
				done(result);
			}
			else
			{
				// With no handler, the result goes nowhere and only this error is logged.
				Debug.LogError("Unable to find subscriber to OnDone event");
			}
		}
		#endregion
	}
}
