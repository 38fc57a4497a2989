/*
 * Options a caller passes to a CloseButton: where to navigate, which event to raise, and whether
 * the button shows.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    public class CloseButtonContext : StateInfo
    {
        public ViewConfig TargetView = null;
        public EventChannel EventChannel = null;
        public bool ActiveState = true;
    }
}
