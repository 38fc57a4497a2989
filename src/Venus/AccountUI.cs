/*
 * Drives the account panel. Its close button either dismisses the view or, when no user is signed
 * in yet, first authenticates with the device. The guest sign-in shows a spinner overlay and waits
 * on the backend promise. It then either shows an error popup or runs the context callback found
 * in the slice's navigation context. The backend API reference is cached while enabled and cleared
 * on disable, and the objects in the disable list are hidden each time the slice prepares to show.
 */
using UnityEngine;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Common;
using NORLAFEN.Venus.Backend;

namespace NORLAFEN.Venus
{
	public class AccountUI : MonoBehaviour
	{
		[Header("References")]
		[SerializeField]
		private AccountSystem _accountSystem = null;

		[SerializeField]
		private ConfirmationPopupSystem _confirmationPopupSystem = null;

		[SerializeField]
		private ThinkingOverlaySystem _thinkingOverlaySystem = null;

		[SerializeField]
		private ViewConfig _userAccountPopup = null;

		[SerializeField]
		private Slice _slice = null;

		[SerializeField]
		private AccountContextManager _contextManager = null;

		[Header("UI Elements")]
		[SerializeField]
		private NORLAFENButton _closeButton = null;

		[Header("Create Elements")]
		[SerializeField]
		private GameObject _createElements = null;

		[SerializeField]
		private NORLAFENButton _createButton = null;

		[Header("Log Out Elements")]
		[SerializeField]
		private GameObject _logoutElements = null;

		[SerializeField]
		private NORLAFENButton _logoutButton = null;

		[Header("Log In Elements")]
		[SerializeField]
		private GameObject _loginElements = null;

		[SerializeField]
		private NORLAFENButton _loginButton = null;

		[Header("DISABLE ALL")]
		[SerializeField]
		private GameObject[] _toDisable = null;

		private IBackendAPI _api = null;

		protected void Awake()
		{
			// Subscribed in Awake and removed in OnDestroy, so the hiding step stays attached
			// while the component is disabled.
			_slice.OnPrepareShow += Slice_OnPrepareShow;
		}

		protected void OnEnable()
		{
			_api = BackendSystem.API;

			if (_closeButton != null)
			{
				_closeButton.OnClick.AddListener(OnCloseButtonPressed);
			}
		}

		protected void OnDisable()
		{
			if (_closeButton != null)
			{
				_closeButton.OnClick.RemoveListener(OnCloseButtonPressed);
			}
			_api = null;
		}

		protected void OnDestroy()
		{
			_slice.OnPrepareShow -= Slice_OnPrepareShow;
		}

		private void OnGuestButtonPressed()
		{
			_thinkingOverlaySystem.ShowWithSpinner();
			_api.AuthenticateWithDevice().Then((Promise<AuthenticationResult, Error> promise) =>
			{
				_thinkingOverlaySystem.Hide();
				// A rejected authentication shows the error in a dismiss-only popup and leaves the
				// view open.
				if (promise.Rejected)
				{
					ShowRejectedPromisePopup(promise);
				}
				else
				{
					if (_contextManager != null)
					{
						AccountContextState accountContext;
						_slice.NavigationContext.TryGet<AccountContextState>(out accountContext);
						if (accountContext != null)
						{
							_contextManager.DismissView(accountContext);
						}
					}
				}
			});
		}

		private void OnCloseButtonPressed()
		{
			if (BackendSystem.API.HasUser)
			{
				AccountContextState accountContext;
				if (_contextManager != null && _slice.NavigationContext.TryGet<AccountContextState>(out accountContext))
				{
					_contextManager.DismissView(accountContext);
					return;
				}
				// A signed-in user with no stored context or no manager falls back to plain back
				// navigation.
				UIManager.Instance.NavigationManager.GoBack();
			}
			else
			{
				// With no user yet, closing first signs in as a device guest, and only a
				// successful sign-in dismisses the view.
				OnGuestButtonPressed();
			}
		}

		private void ShowRejectedPromisePopup<T, E>(Promise<T, E> promise)
		{
			_confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.Dismiss, "ERROR OCCURRED", "Error: " + promise.Error, true, null);
		}

		private void Slice_OnPrepareShow()
		{
			for (int i = 0; i < _toDisable.Length; i++)
			{
				_toDisable[i].SetActive(false);
			}
		}
	}
}
