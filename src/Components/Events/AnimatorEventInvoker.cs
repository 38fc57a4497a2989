using UnityEngine;

namespace NORLAFEN.Components.Events {
    /// <summary>The animation events of an Animator's current state on its first layer.</summary>
    public class AnimatorEventInvoker : BaseAnimationEventInvoker {
        private Animator _animator = null;

        protected void Awake() {
            _animator = GetComponent<Animator>();
        }

        private AnimatorStateInfo StateInfo => _animator.GetCurrentAnimatorStateInfo(0);

        protected override Component RequiredComponent => _animator;
        protected override bool IsAnimationPlaying => _animator.isActiveAndEnabled && StateInfo.length > 0F && (StateInfo.loop || StateInfo.normalizedTime < 1F);
        protected override float AnimationDuration => StateInfo.length;
        public override float AnimationCurrentTime => StateInfo.normalizedTime * StateInfo.length;
        public override float AnimationCurrentTimeCapped => StateInfo.normalizedTime % 1F * StateInfo.length;
        protected override bool HasJustLooped => AnimationCurrentTimeCapped < AnimationPreviousTimeCapped && IsAnimationPreviousTimeNearEnd();
    }
}
