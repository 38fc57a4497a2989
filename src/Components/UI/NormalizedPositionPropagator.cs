/*
 * Copies a normalized X and Y position to every NormalizedPositionController in its members when
 * either value changes.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    public class NormalizedPositionPropagator : BasePropagator<NormalizedPositionController>
    {
        // Public variables
        public float XPositionNormalized;
        public float YPositionNormalized;

        // Private variables
        private float _lastFrameXPositionNormalized;
        private float _lastFrameYPositionNormalized;

        // Common references
        protected override bool HasPropertiesChanged { get { return _lastFrameXPositionNormalized != XPositionNormalized || 
                    _lastFrameYPositionNormalized != YPositionNormalized; } }

        // Private methods
        protected override void Sync()
        {
            for (var i = 0; i < _members.Length; i++)
            {
                _members[i].XPositionNormalized = XPositionNormalized;
                _members[i].YPositionNormalized = YPositionNormalized;
            }

            // Storing the values just written lets LateUpdate skip frames where neither axis
            // changed; both copies start at 0, and Start syncs regardless.
            _lastFrameXPositionNormalized = XPositionNormalized;
            _lastFrameYPositionNormalized = YPositionNormalized;
        }
    }
}
