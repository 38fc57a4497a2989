/*
 * Runs a popup that either logs in or creates an account, chosen by IsCreate on the
 * UserAccountPopupContext read at each show. OnButtonClicked validates the fields, shows a spinner
 * and calls the backend API: a credential change when creating, authentication when logging in. On
 * success it reports an analytics event and refreshes the account. That refresh result, or an
 * earlier rejection, goes to BackedApiCallback, which hides the spinner and either shows the error
 * or navigates back and notifies the context. The API reference is held only while the component
 * is enabled.
 */
using GameSparks.Api.Responses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Venus.Backend;
using NORLAFEN.Common;
using NORLAFEN.Venus.Analytics;

namespace NORLAFEN.Venus
{
    public class UserAccountPopup : MonoBehaviour
    {
		private const string EmailRegex = "^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,})+)$";

        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem;
        [SerializeField] private ConfirmationPopupSystem _confirmationPopupSystem;
        [SerializeField] private ThinkingOverlaySystem _thinkingOverlaySystem;

        [Header("UI Elements")]
        [SerializeField] private Slice _slice;
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private GameObject _createContent;
        [SerializeField] private InputField _usernameField;
        [SerializeField] private InputField _passwordField;
        [SerializeField] private InputField _emailField;

        private IBackendAPI _api;
        private UserAccountPopupContext _context;

        [Header("Strings")]
        [SerializeField]private string _loginTitle = "ACCOUNT LOG IN";
        [Header("Strings")]
        [SerializeField]private string _createTitle = "ACCOUNT CREATION";
        // ============================ Unity Callbacks ======================

        #region Unity Callbacks
        protected void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
        }

        protected void OnEnable()
        {
            // OnButtonClicked uses _api, which is set here and cleared on disable, so it only
            // works while the component is enabled.
            _api = BackendSystem.API;
        }

        protected void OnDisable()
        {
            _api = null;
        }

        protected void OnDestroy()
        {
            _slice.OnPrepareShow -= Slice_OnPrepareShow;
        }

        #endregion


        // =======Event Handlers ========================================

        #region Event Handlers
        private void Slice_OnPrepareShow()
        {
            // The lines below read _context directly, so every show of this slice needs a
            // UserAccountPopupContext in its navigation context.
            _slice.NavigationContext.TryGet(out _context);
            _title.text = !_context.IsCreate ? _loginTitle : _createTitle;
            _createContent.SetActive(_context.IsCreate);
        }
        #endregion


        // =====Method callable by Editor ========================================
        #region Editor Methods

        public void OnButtonClicked()
        {
            // An empty username or password shows an OK popup and stops before any backend call.
            if (string.IsNullOrEmpty (_usernameField.text) || string.IsNullOrEmpty (_passwordField.text)) 
			{
				_confirmationPopupSystem.ShowPopup (FullConfirmationContext.PopupType.Ok, "Missing fields", "The Username and the Password fields cannot be empty.");
				return;
			}
			
			// The email is checked only when creating and only if it is non-empty, so creation can
			// go ahead with a blank email.
			if (_context.IsCreate && !string.IsNullOrEmpty(_emailField.text) && !System.Text.RegularExpressions.Regex.IsMatch(_emailField.text, UserAccountPopup.EmailRegex)) 
            {
				_confirmationPopupSystem.ShowPopup (FullConfirmationContext.PopupType.Ok, "INVALID EMAIL", "The email entered is not in a valid format.\nPlease, enter a valid email address.");
				return;
			}

            // The spinner stays up until BackedApiCallback hides it, either on a rejection or
            // after the account refresh.
            _thinkingOverlaySystem.ShowWithSpinner();
            if (_context.IsCreate)
            {
                _api
                    .ChangeAccountCredentials(_usernameField.text, _passwordField.text, _emailField.text)
                    .Then(promise =>
                    {
                        if (promise.Rejected)
                        {
                            BackedApiCallback(promise);
                            return;
                        }

                        // On success, an analytics event is reported and the account is refreshed
                        // before the popup closes.
                        SingletonMonoBehaviour<AnalyticsSystem>.Instance.AccountCreated(NewAccountTypes.GameSparks);
                        RefreshAccount();
                    });
            }
            else
            {
                _api
                    .AuthenticateWithCredentials(_usernameField.text, _passwordField.text)
                    .Then(promise =>
                    {
                        if (promise.Rejected)
                        {
                            BackedApiCallback(promise);
                            return;
                        }

                        SingletonMonoBehaviour<AnalyticsSystem>.Instance.AccountCreated(NewAccountTypes.GameSparks);
                        RefreshAccount();
                    });
            }
        }
        #endregion

        #region Helper Methods

        private void RefreshAccount()
        {
            // The refresh promise, fulfilled or rejected, decides how the popup ends.
            _accountSystem.RefreshAccount().Then(refreshPromise => BackedApiCallback(refreshPromise));
        }

        #endregion

        #region Backend Response Handlers

        private void BackedApiCallback<T, E>(Promise<T, E> promise)
        {
            _thinkingOverlaySystem.Hide();
            if (promise.Rejected)
            {
                _confirmationPopupSystem.ShowPopup(FullConfirmationContext.PopupType.Dismiss, "ERROR OCCURRED", "Error: " + promise.Error);
            }
            else
            {
                // Success navigates back first and then notifies the context. This class only ever
                // passes true for success.
                SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.GoBack();
                if (_context != null) _context.TriggerOnPopupClosed(_context.IsCreate, true);
            }
        }
        #endregion
    }
}
