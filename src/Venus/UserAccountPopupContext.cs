/*
 * Navigation context telling UserAccountPopup whether to create or log in, with an event raised on
 * close.
 */
using System;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    public class UserAccountPopupContext : StateInfo
    {
        public bool IsCreate;

        public event Action<bool, bool> OnPopupClosed;
        public void TriggerOnPopupClosed(bool wasCreate, bool success = false)
        {
            // The event is raised only when it has subscribers, and success defaults to false.
            if (OnPopupClosed != null) OnPopupClosed(wasCreate, success);
        }

    }
}
