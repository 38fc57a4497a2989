/*
 * Polls a sibling ParticleSystem each frame and fires an event on each change in playing or
 * emission state. Awake throws MissingComponentException when there is none. Both flags start
 * false, so a system that is already playing or emitting fires its play or emission-enabled event
 * on the first Update.
 */
using UnityEngine;
using NORLAFEN;
using NORLAFEN.Components;
using NORLAFEN.Components.Logging;

namespace NORLAFEN.Components.Events {
    public class ParticleSystemEventInvoker : EventInvoker {
        public ParticleSystemUnityEvent _OnParticleSystemPlay = new ParticleSystemUnityEvent();
        public ParticleSystemUnityEvent _OnParticleSystemStop = new ParticleSystemUnityEvent();
        public ParticleSystemUnityEvent _OnParticleSystemEmissionEnabled = new ParticleSystemUnityEvent();
        public ParticleSystemUnityEvent _OnParticleSystemEmissionDisabled = new ParticleSystemUnityEvent();

        bool _isPlaying;
        bool _isEmissionEnabled;
        ParticleSystem _target;

        protected void Awake() {
            _target = gameObject.GetComponent<ParticleSystem>();
            if (_target == null) {
                throw new MissingComponentException(typeof(ParticleSystem).Name);
            }
        }
        protected override void Initialize() {
            if (!IsInitialized) {
                IsInitialized = true;
                _isPlaying = false;
                _isEmissionEnabled = false;
            }
        }

        protected void Update() {
            // Play fires only on the rising edge, not every frame while playing.
            if (_target.isPlaying && !_isPlaying) {
                _isPlaying = true;
                _OnParticleSystemPlay.Invoke(_target);
            }

            // The emission module is re-read each frame, so script changes to emission.enabled are
            // seen too.
            bool isEmissionEnabled = _target.emission.enabled;
            if (isEmissionEnabled && !_isEmissionEnabled) {
                _isEmissionEnabled = true;
                _OnParticleSystemEmissionEnabled.Invoke(_target);
            }

            bool isEmissionDisabled = !_target.emission.enabled;
            if (isEmissionDisabled && _isEmissionEnabled) {
                _isEmissionEnabled = false;
                _OnParticleSystemEmissionDisabled.Invoke(_target);
            }

            // Checks isStopped rather than !isPlaying, so a paused system, which is neither, fires
            // no stop.
            if (_target.isStopped && _isPlaying) {
                _isPlaying = false;
                _OnParticleSystemStop.Invoke(_target);
            }
        }
    }
}
