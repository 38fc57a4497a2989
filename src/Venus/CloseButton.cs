/*
 * Provides a close control that navigates back by default. A CloseButtonContext passed with the
 * slice's navigation can redirect it to a target view, an event channel, or both. The same handler
 * also runs when the assigned back-handling channel is raised, so the back key and the button act
 * alike.
 */
using UnityEngine;
using UnityEngine.Events;
using NORLAFEN.Components;
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    public class CloseButton : MonoBehaviour
    {
        [SerializeField] private Slice _slice;
        [SerializeField] private NORLAFENButton _closeButton;
        [SerializeField] private EventChannel _androidBackHandlingEvent;

        private NavigationManager _navigationManager;
        private ViewConfig _targetView;
        private EventChannel _eventChannel;

        private void Awake()
        {
            // Searches up the hierarchy only when no Slice was assigned in the inspector.
            if (_slice == null)
            {
                Debug.LogWarning("Slice is null, trying to find Slice in parents - set this up manually to save performance.");
                _slice = GetComponentInParent<Slice>();
            }
            _slice.OnPrepareShow += Slice_OnPrepareShow;

            _navigationManager = UIManager.Instance.NavigationManager;
            _closeButton.OnClick.AddListener(CloseButton_OnClick);

            if (_androidBackHandlingEvent != null)
            {
                _androidBackHandlingEvent.AddListener(CloseButton_OnClick);
            }
        }

        private void Slice_OnPrepareShow()
        {
            // Cleared on every show so a target from an earlier navigation does not carry over
            // when the new context has none.
            _targetView = null;
            _eventChannel = null;

            if (_slice.NavigationContext != null)
            {
                CloseButtonContext context = null;
                if (_slice.NavigationContext.TryGet<CloseButtonContext>(out context))
                {
                    // Visibility changes only when a context is found; otherwise the button keeps
                    // its last active state.
                    _closeButton.gameObject.SetActive(context.ActiveState);
                    _targetView = context.TargetView;
                    _eventChannel = context.EventChannel as EventChannel;
                }
            }
        }

        private void CloseButton_OnClick()
        {
            // A view alone navigates there, a channel alone is raised, and with both it navigates
            // first and then raises; with neither it goes back.
            if(_targetView != null && _eventChannel == null)
            {
                _navigationManager.NavigateTo(_targetView);
            }
            else if(_eventChannel != null && _targetView == null)
            {
                _eventChannel.Raise();
            }
            else if(_eventChannel != null && _targetView != null)
            {
                _navigationManager.NavigateTo(_targetView);
                _eventChannel.Raise();
            }
            else
            {                
                _navigationManager.GoBack();
            }
        }
    }
}
