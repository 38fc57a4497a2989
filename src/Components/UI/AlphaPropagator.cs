/*
 * Copies one Alpha value to every non-null CanvasGroup in its members whenever the value changes.
 */
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    public class AlphaPropagator : BasePropagator<CanvasGroup>
    {
        // Public variables
        public float Alpha = 1.0f;

        // Private variables
        private float _lastFrameAlpha;

        // Common references
        protected override bool HasPropertiesChanged { get { return _lastFrameAlpha != Alpha; } }

        // Private methods
        protected override void Sync()
        {
            // Values within 0.01 of a whole number are snapped to it, so 0.995 becomes 1 and 0.004
            // becomes 0. The snapped value is written back to Alpha and to the last-frame copy, so
            // it does not register as a new change.
            var preventPrecision = Mathf.Round(Alpha);
            if (Mathf.Abs(preventPrecision - Alpha) < 0.01)
            {
                Alpha = preventPrecision;
            }

            for (var i = 0; i < _members.Length; i++)
            {
                if (_members[i] != null)
                {
                    _members[i].alpha = Alpha;
                }
            }

            _lastFrameAlpha = Alpha;
        }
    }
}
