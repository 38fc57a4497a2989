using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>The UI's entry point: the navigation between views, over the scene's SliceManager.</summary>
    public class UIManager : SingletonMonoBehaviour<UIManager>
    {
        [SerializeField]
        private SliceManager _sliceManager;

        [SerializeField]
        private InteractionBlocker _interactionBlocker;

        private NavigationManager _navigationManager;

        public InteractionBlocker InteractionBlocker => _interactionBlocker;

        public NavigationManager NavigationManager =>
            _navigationManager ?? (_navigationManager = new NavigationManager(_sliceManager, this));

        protected override void SubclassInitialize()
        {
            if (_sliceManager == null)
            {
                _sliceManager = gameObject.AddComponent<SliceManager>();
            }
            if (_interactionBlocker == null)
            {
                var blocker = new GameObject("InteractionBlocker");
                blocker.transform.SetParent(transform, false);
                blocker.SetActive(false);
                _interactionBlocker = blocker.AddComponent<InteractionBlocker>();
            }
        }
    }
}
