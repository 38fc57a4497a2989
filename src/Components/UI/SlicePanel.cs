/*
 * Requires a CanvasGroup and a NormalizedPositionController and exposes its serialized panel
 * animation association string.
 */
using NORLAFEN.Components.UI;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof(NormalizedPositionController))]
    public class SlicePanel : MonoBehaviour 
    {
        [SerializeField]
        private string _panelAnimationAssociation;

        [SerializeField]
        private string[] _animationTargetNames;

        public string GetPanelAnimationAssociationType()
        {
            return _panelAnimationAssociation;
        }
    }
}
