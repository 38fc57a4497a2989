/*
 * Holds serialized references to a background panel, a default panel and a list of animation
 * targets, and can restore every target in that list to a neutral pose.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    public class AnimationTargets : MonoBehaviour
    {
        // Public variables
        public RectTransform BackgroundTarget   { get { return _backgroundPanel; } }
        public RectTransform DefaultTarget      { get { return _defaultPanel; } }
        public List<RectTransform> AllTargets   { get { return _allTargets; } }

        // Private variables
        [SerializeField] private RectTransform _backgroundPanel;
        [SerializeField] private RectTransform _defaultPanel;
        [SerializeField] private List<RectTransform> _allTargets = new List<RectTransform>();

        // Public methods
        public void ResetAnimationTargets()
        {
            for (var i = 0; i < AllTargets.Count; i++)
            {
                var target = AllTargets[i];
                target.gameObject.SetActive(true);
                target.localPosition = Vector3.zero;
                // This sets world rotation, not local rotation, so each target ends up unrotated
                // whatever its parents' rotation.
                target.rotation = Quaternion.identity;
                target.localScale = Vector3.one;
            }
        }
    }
}
