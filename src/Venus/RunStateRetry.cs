/*
 * On entering the retry state, removes all powers and navigates the UI to the play-level view, set
 * up as a retry of the current level. The navigation context carries a PlayLevelContext with the
 * map system's current level info and the IsRetry flag. It also carries a CloseButtonContext
 * holding the configured event channel. Both are set on the context before NavigateTo is called.
 */
using NORLAFEN.Common;

using NORLAFEN.Components.VisualStateMachine.Instance;
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;

using NORLAFEN.RunnerCore.Powers;

using UnityEngine;

namespace NORLAFEN.Venus
{
    public class RunStateRetry : StateBehaviour
    {
        [SerializeField]
        private PowerSystem _powerSystem;
        
        [SerializeField]
        private ViewConfig _playLevelView;
        
        [SerializeField]
        private MapSystem _mapSystem;

        [SerializeField]
        private EventChannel _eventForCloseButton;

        public override void StateEntry()
        {
            base.StateEntry();

            // Make sure any powers are removed right away
            _powerSystem.RemoveAllPowers();

            // We need to navigate to the retry context
            NavigationContext navigationContext = new NavigationContext(_playLevelView);
            PlayLevelContext playLevelViewContext = new PlayLevelContext();
            // IsRetry tells the play-level view that this navigation is a retry of the level
            // rather than a first play.
            playLevelViewContext.LevelInfo = _mapSystem.CurrentLevelInfo;
            playLevelViewContext.IsRetry = true;

            CloseButtonContext closeButtonContext = new CloseButtonContext();
            closeButtonContext.EventChannel = _eventForCloseButton;

            navigationContext.Set(playLevelViewContext);
            navigationContext.Set(closeButtonContext);

            SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.NavigateTo(navigationContext);
        } 
        
    }
}
