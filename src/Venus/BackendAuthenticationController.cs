/*
 * Drives a sign-in panel for the backend. OnEnable takes the API from BackendSystem, subscribes to
 * identity changes, wires every button, hides all panels and then shows the panels that match the
 * current user ID; OnDisable undoes this wiring. Each button starts a coroutine that shows a
 * spinner overlay, waits for the backend promise, reports a rejection in the dialog and the log,
 * and hides the overlay. A non-null user ID shows the user panel, and a null one shows the three
 * sign-in panels.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using NORLAFEN.Common;

using NORLAFEN.Components;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus;
using NORLAFEN.Venus.Backend;


namespace NORLAFEN.Venus
{
	public class BackendAuthenticationController : MonoBehaviour 
	{
		[Header("Settings")]
		[SerializeField] bool _forceDeviceAuthentication;
		[SerializeField] ThinkingOverlaySystem _thinkingOverlaySystem;
		/// <summary>
		/// Controls only whether the logout button is shown; its listener is added either way.
		/// </summary>
		[SerializeField] bool _logoutEnabled;

		[Header("Mask")]
		[SerializeField] GameObject _objectMask;

		[Header("User")]
		[SerializeField] GameObject _userContainer;
		[SerializeField] Text _userIDText;
		[SerializeField] Button _userLogoutButton;

		[Header("User Credentials")]
		[SerializeField] GameObject _userCrendentialsContainer;
		[SerializeField] InputField _userCrendentialsUsernameInput;
		[SerializeField] InputField _userCrendentialsPasswordInput;
		[SerializeField] Button _userCrendentialsLoginButton;
		[SerializeField] Button _userCrendentialsRegisterButton;

		[Header("Device Credentials")]
		[SerializeField] GameObject _deviceCrendentialsContainer;
		[SerializeField] Button _deviceCrendentialsLoginButton;

		[Header("Facebook Credentials")]
		[SerializeField] GameObject _facebookCrendentialsContainer;
		[SerializeField] Button _facebookCrendentialsLoginButton;

		[Header("Dialog")]
		[SerializeField] GameObject _dialogContainer;
		[SerializeField] Text _dialogText;
		[SerializeField] Button _dialogDismissButton;

		IBackendAPI _api;

		public void OnEnable()
		{
			_objectMask.SetActive(false);

			_api = BackendSystem.API;
			_api.OnIdentityChanged += OnIdentityChanged;		

			_userLogoutButton.onClick.AddListener(OnLogout);
			_userLogoutButton.gameObject.SetActive(_logoutEnabled);

			_userCrendentialsLoginButton.onClick.AddListener(OnUserCredentialLogin);
			_userCrendentialsRegisterButton.onClick.AddListener(OnUserCredentialRegister);

			_deviceCrendentialsLoginButton.onClick.AddListener(OnDeviceCredentialLogin);

			_dialogDismissButton.onClick.AddListener(OnDialogDismiss);

			_facebookCrendentialsLoginButton.onClick.AddListener(OnFacebookCredentialLogin);
		
			_userContainer.SetActive(false);
			_dialogContainer.SetActive(false);
			_userCrendentialsContainer.SetActive(false);
			_deviceCrendentialsContainer.SetActive(false);
			_facebookCrendentialsContainer.SetActive(false);

			// Sets the panels from the current user ID right away instead of waiting for the
			// event.
			OnIdentityChanged(_api.UserID);

			if (_forceDeviceAuthentication)
			{
				OnDeviceCredentialLogin();
			}
		}

		public void OnDisable()
		{
			// RemoveAllListeners clears every listener on these buttons, including any added
			// outside this class.
			_userLogoutButton.onClick.RemoveAllListeners();
			_userCrendentialsLoginButton.onClick.RemoveAllListeners();
			_userCrendentialsRegisterButton.onClick.RemoveAllListeners();

			_deviceCrendentialsLoginButton.onClick.RemoveAllListeners();

			_dialogDismissButton.onClick.RemoveAllListeners();

			_facebookCrendentialsLoginButton.onClick.RemoveAllListeners();

			// Unsubscribing before _api is cleared stops the API from calling into a disabled
			// controller.
			_api.OnIdentityChanged -= OnIdentityChanged;
			_api = null;
		}

		protected void OnIdentityChanged(string userID)
		{
			_userContainer.SetActive(userID != null);
			// A null ID is shown as the text 'UID: null'.
			_userIDText.text = "UID: " + (userID == null ? "null" : userID);

			_userCrendentialsContainer.SetActive(userID == null);
			_deviceCrendentialsContainer.SetActive(userID == null);
			_facebookCrendentialsContainer.SetActive(userID == null);
		}

		protected void OnLogout()
		{
			StartCoroutine(WaitAndReceive(_api.Logout()));
		}

		protected void OnUserCredentialRegister()
		{
			string username = _userCrendentialsUsernameInput.text;

			string password = _userCrendentialsPasswordInput.text;

			// The username is also passed as the handle.
			StartCoroutine(WaitAndReceive(_api.RegisterWithCrendentials(username, password, username)));
		}

		protected void OnUserCredentialLogin()
		{
			string username = _userCrendentialsUsernameInput.text;

			string password = _userCrendentialsPasswordInput.text;

			StartCoroutine(WaitAndReceive(_api.AuthenticateWithCredentials(username, password)));
		}

		protected void OnDeviceCredentialLogin()
		{
			StartCoroutine(WaitAndReceive(_api.AuthenticateWithDevice()));
		}

		protected void OnFacebookCredentialLogin()
		{
			// Facebook login goes through FacebookProvider rather than through _api.
			StartCoroutine(WaitAndReceive(FacebookProvider.Instance.AuthenticateWithFacebook()));
		}

		protected void OnDialogDismiss()
		{
			_dialogContainer.SetActive(false);
		}

		/// <summary>
		/// On rejection, the dialog shows the error's ToString and the error is logged; on success,
		/// only a log line is written. The overlay is hidden in both cases.
		/// </summary>
		IEnumerator WaitAndReceive<T,E>(Promise<T,E> promise)
		{
			_thinkingOverlaySystem.ShowWithSpinner();
			yield return new WaitForPromise(promise);
			if (promise.Rejected)
			{
				_dialogContainer.SetActive(true);
				_dialogText.text = promise.Error.ToString();

				Log.Default.LogErrorFormat("Promise: {0} was rejected, error: {1}", promise.GetType().ToString(), promise.Error);
			}
			else
			{
				Log.Default.LogFormat("Promise: {0} was resolved, value: {1}", promise.GetType().ToString(), promise.Value.ToString());
			}
			_thinkingOverlaySystem.Hide();
		}
	}
}
