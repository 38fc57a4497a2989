using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>Places its RectTransform at a position measured in its own sizes: X 1 is one width to the right.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class NormalizedPositionController : MonoBehaviour
    {
        private float _xPositionNormalized;
        private float _yPositionNormalized;

        public float XPositionNormalized
        {
            get { return _xPositionNormalized; }
            set { _xPositionNormalized = value; Apply(); }
        }

        public float YPositionNormalized
        {
            get { return _yPositionNormalized; }
            set { _yPositionNormalized = value; Apply(); }
        }

        private void Apply()
        {
            var rectTransform = (RectTransform)transform;
            Rect rect = rectTransform.rect;
            rectTransform.anchoredPosition = new Vector2(_xPositionNormalized * rect.width, _yPositionNormalized * rect.height);
        }
    }
}
