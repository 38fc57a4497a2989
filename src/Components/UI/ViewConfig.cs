using System.Collections.Generic;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>
    /// A view of the game: the Slice prefabs it shows, back to front, and the transition they come and go with. A popup
    /// shows over the view under it.
    /// </summary>
    [CreateAssetMenu(fileName = "New ViewConfig", menuName = "NORLAFEN Tools/UI/Create ViewConfig", order = 5560)]
    public class ViewConfig : ScriptableObject
    {
        [SerializeField]
        private List<Slice> _slices = new List<Slice>();

        [Tooltip("Optional. Without it the slices come and go at once.")]
        [SerializeField]
        private TransitionConfig _transitionConfig;

        [Tooltip("A popup shows over the view under it: the slices shown stay shown.")]
        [SerializeField]
        private bool _isPopup;

        public List<Slice> Slices => _slices;

        public bool IsPopup => _isPopup;

        public TransitionConfig TransitionConfig => _transitionConfig;

        public void NavigateToHere()
        {
            SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.NavigateTo(this);
        }
    }
}
