using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Components.UI
{
    /// <summary>A Progress shown as the fill amount of an Image; an animated update tweens the fill.</summary>
    public class ProgressBar : Progress
    {
        [SerializeField]
        private Image _fillImage;

        [SerializeField]
        private float _animationDuration = 0.25f;

        private Tweener _fillTweener;

        public override void Initialize()
        {
            _isInitialized = true;
            UpdateVisualsImmediate();
        }

        protected override void UpdateVisualsImmediate()
        {
            _fillTweener?.Kill();
            _fillImage.fillAmount = ValueNormalized;
        }

        protected override void UpdateVisualsAnimated()
        {
            _fillTweener?.Kill();
            _fillTweener = DOTween.To(() => _fillImage.fillAmount, x => _fillImage.fillAmount = x, ValueNormalized, _animationDuration);
        }
    }
}
