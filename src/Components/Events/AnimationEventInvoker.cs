using UnityEngine;

namespace NORLAFEN.Components.Events {
    /// <summary>The animation events of a legacy Animation component playing its clip.</summary>
    public class AnimationEventInvoker : BaseAnimationEventInvoker {
        private Animation _animation = null;

        protected void Awake() {
            _animation = GetComponent<Animation>();
        }

        private AnimationState ClipState => _animation.clip != null ? _animation[_animation.clip.name] : null;

        protected override Component RequiredComponent => _animation;
        protected override bool IsAnimationPlaying => _animation.isPlaying;
        protected override float AnimationDuration => ClipState != null ? ClipState.length : 0F;
        public override float AnimationCurrentTime => ClipState != null ? ClipState.time : 0F;
        public override float AnimationCurrentTimeCapped => AnimationDuration > 0F ? AnimationCurrentTime % AnimationDuration : 0F;
        protected override bool HasJustLooped => AnimationCurrentTimeCapped < AnimationPreviousTimeCapped && IsAnimationPreviousTimeNearEnd();
    }
}
