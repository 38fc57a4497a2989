/*
 * Routes the hardware back key, which Unity reports as Escape, for the current UI view. Each frame
 * it waits until navigation is ready and no thinking overlay is showing, then checks the
 * inspector-set overrides for the current view. A matching override can swallow the press, raise a
 * pause or back-handling event channel, or open a quit confirmation popup. When no override
 * matches, it falls back to NavigationManager.GoBack.
 */
using System.Collections.Generic;
using UnityEngine;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.UI;
using NORLAFEN.Common;

namespace NORLAFEN.Venus
{
    public class AndroidBackHandler : MonoBehaviour
    {
        /// <summary>
        /// Inspector pairing of a view with the back behaviour to use while that view is current.
        /// </summary>
        [System.Serializable]
        private struct ViewHandling
        {
            public ViewConfig View;            
            public BackHandling Handling;
        }

        [SerializeField]
        private List<ViewHandling> _backHandlingOverrides = new List<ViewHandling>();

        [SerializeField]
        private EventChannel _playerPausedRunEvent;
        [SerializeField]
        private EventChannel _backHandlingEvent;

        [SerializeField]
        private ConfirmationPopupSystem _confirmationPopupSystem;
        [SerializeField]
        private ThinkingOverlaySystem _thinkingOverlaySystem;

        /// <summary>
        /// Cached in Awake from the UIManager singleton, so Update relies on that singleton
        /// existing by then.
        /// </summary>
        private NavigationManager _navigationManager;

        private void Awake()
        {
            _navigationManager = UIManager.Instance.NavigationManager;
        }

        private void Update()
        {
            if (!_navigationManager.IsReadyForNavigation)
            {
                return;
            }

            // While the overlay is up, presses are dropped rather than queued, so none reach
            // navigation.
            if(_thinkingOverlaySystem.IsShowing)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                bool didHandle = false;
                var currentView = _navigationManager.CurrentView;

                // Views are matched by asset name, not by reference, and the loop does not break.
                // If two entries share a view name, both actions run for one press.
                foreach (var item in _backHandlingOverrides)
                {
                    if (item.View.name == currentView.name)
                    {
                        switch (item.Handling)
                        {
                            case BackHandling.None:
                                {
                                    Debug.Log("BackHandling override - do nothing");
                                    didHandle = true;
                                }
                                break;
                            case BackHandling.FirePauseEvent:
                                {
                                    _playerPausedRunEvent.Raise();
                                    didHandle = true;
                                }
                                break;
                            case BackHandling.QuitApplication:
                                {
                                    QuitApplicationPopup();
                                    didHandle = true;
                                }
                                break;
                            case BackHandling.FireAndroidBackEvent:
                                {
                                    _backHandlingEvent.Raise();
                                    didHandle = true;
                                }
                                break;
                            default:
                                {
                                    Debug.Log("BackHandling override - do nothing");
                                    didHandle = true;
                                }
                                break;
                        }

                    }
                }

                // Any matching entry, even one set to None, sets didHandle, so GoBack runs only
                // when no override names the current view.
                if (!didHandle)
                {
                    Debug.Log("GOBACK!");
                    _navigationManager.GoBack();
                }
            }
        }

        /// <summary>
        /// Shows a yes/no popup and quits only when the result is Confirmed; any other result
        /// leaves the application running. Application.Quit is ignored when running in the editor.
        /// </summary>
        private void QuitApplicationPopup()
        {
            _confirmationPopupSystem.ShowPopup
            (
                FullConfirmationContext.PopupType.YesNo,
                "QUIT APPLICATION",
                "Are you sure that you want to quit the application?",
                true
            ).Then((promise) =>
            {
                if (promise.Value == FullConfirmationContext.PopupResult.Confirmed)
                {
                    Debug.Log("Quit Application!");
                    Application.Quit();
                }
            });
        }
    }
}
