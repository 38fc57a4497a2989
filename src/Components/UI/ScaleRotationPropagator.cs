/*
 * Mirrors this object's local scale and world rotation onto every RectTransform in its members
 * whenever either one changes.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    public class ScaleRotationPropagator : BasePropagator<RectTransform>
    {
        // Private variables
        private Vector3 _lastFrameLocalScale;
        /// <summary>
        /// Unity compares Vector3 and Quaternion approximately with ==, so very small changes to
        /// scale or rotation do not trigger a sync.
        /// </summary>
        private Quaternion _lastFrameRotation;

        // Common references
        protected override bool HasPropertiesChanged { get { return _lastFrameLocalScale != transform.localScale ||
                    _lastFrameRotation != transform.rotation; } }

        // Private methods
        protected override void Sync()
        {
            for (var i = 0; i < _members.Length; i++)
            {
                _members[i].localScale = transform.localScale;
                _members[i].rotation = transform.rotation;
            }

            _lastFrameLocalScale = transform.localScale;
            _lastFrameRotation = transform.rotation;
        }
    }
}
