using System;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Shows the confirmation popup view and tells which button closed it.
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/ConfirmationPopupSystem")]
    public class ConfirmationPopupSystem : ScriptableObjectSystem
    {
        /// <summary>The error of a popup's promise: a popup is never rejected.</summary>
        public sealed class None
        {
            private None()
            {
            }
        }

        [SerializeField] private ViewConfig _popupView;

        /// <param name="onDefaultAction">Called when the popup is confirmed.</param>
        /// <param name="additionalStates">More state for the popup view's slices.</param>
        public Promise<FullConfirmationContext.PopupResult, None> ShowPopup(FullConfirmationContext.PopupType type, string header, string message,
            bool autoGoBack = true, Action onDefaultAction = null, params StateInfo[] additionalStates)
        {
            Deferred<FullConfirmationContext.PopupResult, None> deferred = new Deferred<FullConfirmationContext.PopupResult, None>();

            NavigationContext context = new NavigationContext(_popupView, additionalStates);
            context.Set(new FullConfirmationContext
            {
                Type = type,
                Header = header,
                Message = message,
                AutoGoBack = autoGoBack,
                OnDone = result =>
                {
                    if (result == FullConfirmationContext.PopupResult.Confirmed)
                    {
                        onDefaultAction?.Invoke();
                    }
                    deferred.Resolve(result);
                }
            });
            UIManager.Instance.NavigationManager.NavigateTo(context);

            return deferred;
        }
    }
}
