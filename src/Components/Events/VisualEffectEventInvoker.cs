/*
 * Listens to an IVisualEffect on its own GameObject and re-raises its play, loop and stop as
 * public UnityEvents carrying the effect. Setup runs once from Start. If the effect is already
 * playing at that point, play is raised immediately so listeners still see it.
 */
using UnityEngine;
using NORLAFEN;
using NORLAFEN.Components;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Base.Interfaces;

namespace NORLAFEN.Components.Events {
    public class VisualEffectEventInvoker : EventInvoker {
        public VisualEffectsUnityEvent _OnVisualEffectPlay = new VisualEffectsUnityEvent();
        public VisualEffectsUnityEvent _OnVisualEffectLoop = new VisualEffectsUnityEvent();
        public VisualEffectsUnityEvent _OnVisualEffectStop = new VisualEffectsUnityEvent();

        private GameObject _targetGameObject = null;
        private IVisualEffect _targetVisualEffect = null;

        protected override void Initialize() {
            if (!IsInitialized) {
                IsInitialized = true;
                // _targetGameObject is set only here, and only when this GameObject has an
                // IVisualEffect component.
                if (_targetGameObject == null) {
                    IVisualEffect visualEffect = gameObject.GetComponent<IVisualEffect>();
                    bool isVisualEffect = visualEffect != null;
                    if (isVisualEffect) {
                        _targetGameObject = gameObject;
                    }
                }
                _targetVisualEffect = _targetGameObject.GetComponent<IVisualEffect>();
                if (_targetGameObject == null) {
                    throw new MissingComponentException(typeof(IVisualEffect).Name);
                }
                _targetVisualEffect.OnPlay.AddListener(OnVisualEffectPlay);
                _targetVisualEffect.OnLoop.AddListener(OnVisualEffectLoop);
                _targetVisualEffect.OnStop.AddListener(OnVisualEffectStop);
                // Catch-up for an effect that started before this component's Start, whose OnPlay
                // was missed.
                bool isPlaying = _targetVisualEffect.IsPlaying;
                if (isPlaying) {
                    OnVisualEffectPlay(_targetVisualEffect);
                }
            }
        }
        protected void OnVisualEffectPlay(IVisualEffect visualEffect) {
            _OnVisualEffectPlay.Invoke(visualEffect);
        }
        protected void OnVisualEffectLoop(IVisualEffect visualEffect) {
            _OnVisualEffectLoop.Invoke(visualEffect);
        }
        protected void OnVisualEffectStop(IVisualEffect visualEffect) {
            _OnVisualEffectStop.Invoke(visualEffect);
        }
    }
}
