/*
 * Shows a bootstrap error in a one-button popup and then restarts the bootstrap with a hard
 * refresh once the player has closed the popup.
 */
using System.Collections;
using NORLAFEN.Common;
using NORLAFEN.Components.Bootstraps;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class BootstrapErrorHandler : MonoBehaviour
    {
        [SerializeField]
        private ConfirmationPopupSystem _confirmationPopupSystem;

        public void OnBootstrapError(string errorMessage)
        {
            StartCoroutine(DoPresentErrorAndRefreshBootstrap(errorMessage));
        }

        private IEnumerator DoPresentErrorAndRefreshBootstrap(string message)
        {
            yield return new WaitForPromise(_confirmationPopupSystem.ShowPopup(
                FullConfirmationContext.PopupType.Ok,
                "AN ERROR OCCURRED", message, true, null, new StateInfo[0]));
            while (Bootstrap.Instance.IsRefreshing) yield return null;
            // Waiting until the running refresh ends keeps this call from starting a second
            // refresh on top of it.
            Bootstrap.Instance.Refresh(true);
        }
    }
}
