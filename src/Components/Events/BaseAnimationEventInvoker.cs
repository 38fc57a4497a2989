/*
 * Abstract component that turns per-frame polling of an animation into play, loop and stop events.
 * Subclasses report the animation's condition through the abstract properties. A nested state
 * machine, built once in Initialize, reads those properties on every Update and calls
 * OnAnimationPlay, OnAnimationLoop or OnAnimationStop as it changes state. Those methods invoke
 * the matching public UnityEvent with RequiredComponent as the argument. Keyframe notifications go
 * to subclasses through OnAnimationKeyframe, which invokes its event only for the name held in
 * KeyframeName.
 */
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.StateMachines;
using System;
using UnityEngine;

namespace NORLAFEN.Components.Events {
    public abstract class BaseAnimationEventInvoker : EventInvoker {
        public const int UnsetInt = -1;

        /// <summary>
        /// These public fields are found by reflection under the name "_" plus an event name, so
        /// renaming one breaks any lookup that uses the old name.
        /// </summary>
        public AnimationInvokerEvent _OnAnimationPlay = new AnimationInvokerEvent();
        public AnimationInvokerEvent _OnAnimationLoop = new AnimationInvokerEvent();
        public AnimationInvokerEvent _OnAnimationKeyframe = new AnimationInvokerEvent();
        public AnimationInvokerEvent _OnAnimationEvent = new AnimationInvokerEvent();
        public AnimationInvokerEvent _OnAnimationStop = new AnimationInvokerEvent();

        [SerializeField]
        private string _keyframeName = null;
        private AnimationStateMachine _animationStateMachine = null;
        /// <summary>
        /// Starts at -1 until the first Update copies in the capped current time.
        /// </summary>
        private float _animationPreviousTimeCapped = -1;

        /// <summary>
        /// Tolerance for IsAnimationPreviousTimeNearEnd, in the same units as AnimationDuration.
        /// </summary>
        protected const float AnimationTimeCloseEnough = 0.1F;

        private Trigger _playTrigger = null;
        private Trigger _loopTrigger = null;
        private Trigger _stopTrigger = null;

        /// <summary>
        /// Has three states: play, loop and stop. It leaves its initial state straight for stop.
        /// Every later change needs a trigger, and each state's OnUpdate sets those triggers from
        /// the invoker's properties.
        /// </summary>
        private class AnimationStateMachine : StateMachine {
            private Trigger _playTrigger = null;
            private Trigger _loopTrigger = null;
            private Trigger _stopTrigger = null;

            public AnimationStateMachine(BaseAnimationEventInvoker animationAudioEventTrigger) : base("BaseAnimationAudioEventTrigger") {
                SimpleState playState = new SimpleState(this, "PlayState");
                SimpleState loopState = new SimpleState(this, "LoopState");
                SimpleState stopState = new SimpleState(this, "StopState");

                _playTrigger = new Trigger(this, "PlayTrigger");
                _loopTrigger = new Trigger(this, "LoopTrigger");
                _stopTrigger = new Trigger(this, "StopTrigger");

                // A loop cycle runs play to loop and back to play. Each pass fires only
                // OnAnimationLoop.
                playState.AddTransition(loopState).RequireTrigger(_loopTrigger);
                playState.AddTransition(stopState).RequireTrigger(_stopTrigger);
                playState.OnEntry += delegate (Transition transition) {
                    // Returning from loop is a continuation, so OnAnimationPlay fires only when
                    // play is entered from any state other than loop, such as stop.
                    bool wasAnimationCycled = !ReferenceEquals(transition.StartState, loopState);
                    if (wasAnimationCycled) {
                        animationAudioEventTrigger.OnAnimationPlay();
                    }
                };
                // Both triggers can be set in the same update when a loop coincides with the
                // animation stopping.
                playState.OnUpdate += delegate () {
                    bool didAnimationJustLoop = animationAudioEventTrigger.HasJustLooped;
                    if (didAnimationJustLoop) {
                        _loopTrigger.Set();
                    }
                    bool isAnimationPlaying = animationAudioEventTrigger.IsAnimationPlaying;
                    if (!isAnimationPlaying) {
                        _stopTrigger.Set();
                    }
                };

                loopState.AddTransition(playState).RequireTrigger(_playTrigger);
                loopState.AddTransition(stopState).RequireTrigger(_stopTrigger);
                loopState.OnEntry += delegate (Transition transition) {
                    animationAudioEventTrigger.OnAnimationLoop();
                };
                // Loop is a one-update stop-off: the next update sends it back to play or on to
                // stop.
                loopState.OnUpdate += delegate () {
                    bool isAnimationPlaying = animationAudioEventTrigger.IsAnimationPlaying;
                    if (isAnimationPlaying) {
                        _playTrigger.Set();
                    } else {
                        _stopTrigger.Set();
                    }
                };

                stopState.AddTransition(playState).RequireTrigger(_playTrigger);
                stopState.OnEntry += delegate (Transition transition) {
                    // The forced transition out of the initial state at construction must not
                    // report a stop that never happened.
                    bool shouldInvoke = !ReferenceEquals(transition.StartState, InitialState);
                    if (shouldInvoke) {
                        animationAudioEventTrigger.OnAnimationStop();
                    }
                };
                stopState.OnUpdate += delegate () {
                    bool isAnimationPlaying = animationAudioEventTrigger.IsAnimationPlaying;
                    if (isAnimationPlaying) {
                        _playTrigger.Set();
                    }
                };

                // Has no trigger, so the machine starts in stop without any animation having
                // played.
                InitialState.AddTransition(stopState);

                // Runs only after every state and transition is wired.
                Evaluate();
            }
        }

        protected abstract bool HasJustLooped { get; }
        protected abstract float AnimationDuration { get; }
        public abstract float AnimationCurrentTimeCapped { get; }
        public abstract float AnimationCurrentTime { get; }
        protected abstract bool IsAnimationPlaying { get; }

        /// <summary>
        /// Uses the previous frame's time. With a duration of 2.0, a previous time of 1.95 gives
        /// 0.05 &lt; 0.1, which is true; a previous time of 1.85 gives false.
        /// </summary>
        protected bool IsAnimationPreviousTimeNearEnd() {
            return Mathf.Abs(AnimationDuration - this.AnimationPreviousTimeCapped) < AnimationTimeCloseEnough;
        }

        protected float AnimationPreviousTimeCapped {
            get => _animationPreviousTimeCapped;
            set => _animationPreviousTimeCapped = value;
        }

        /// <summary>
        /// Uses Unity's null comparison, so a destroyed component also counts as missing.
        /// </summary>
        protected bool HasRequiredComponent => RequiredComponent != null;
        protected abstract Component RequiredComponent { get; }

        public string KeyframeName {
            get => _keyframeName;
            set => _keyframeName = value;
        }
        /// <summary>
        /// Returns the text "null" when the machine is not yet built or has no current state.
        /// </summary>
        public string CurrentStateName {
            get {
                string stateName = "null";
                bool isGood = !ReferenceEquals(_animationStateMachine, null) && !ReferenceEquals(_animationStateMachine.CurrentState, null);
                if (isGood) {
                    stateName = _animationStateMachine.CurrentState.Name;
                }
                return stateName;
            }
        }

        /// <summary>
        /// Called from EventInvoker.Start. The guard keeps a second call from replacing the state
        /// machine.
        /// </summary>
        protected override void Initialize() {
            if (!IsInitialized) {
                IsInitialized = true;
                _animationStateMachine = new AnimationStateMachine(this);
            }
        }

        /// <summary>
        /// Steps the machine before storing the current time, so callbacks during the step still
        /// read last frame's value in AnimationPreviousTimeCapped.
        /// </summary>
        protected virtual void Update() {
            if (HasRequiredComponent) {
                if (IsInitialized) {
                    _animationStateMachine.Update();
                    this.AnimationPreviousTimeCapped = this.AnimationCurrentTimeCapped;
                }
            }
        }

        protected virtual void OnAnimationPlay() {
            // The reset means a near-end check made right after a new play does not see the old
            // run's end time. Update overwrites the value after the step.
            this.AnimationPreviousTimeCapped = 0;
            _OnAnimationPlay.Invoke(RequiredComponent);
        }

        protected virtual void OnAnimationLoop() {
            _OnAnimationLoop.Invoke(RequiredComponent);
        }

        /// <summary>
        /// Logs every call. A null or empty name throws, and any other name invokes the event only
        /// on an exact, case-sensitive match with KeyframeName.
        /// </summary>
        protected virtual void OnAnimationKeyframe(string keyframeName) {
            Debug.Log("keyframeName: " + keyframeName);

            bool isValid = !string.IsNullOrEmpty(keyframeName);
            if (isValid) {
                bool isSameEvent = keyframeName == KeyframeName;
                if (isSameEvent) {
                    _OnAnimationKeyframe.Invoke(RequiredComponent);
                }
            } else {
                throw new ArgumentNullException(nameof(keyframeName), string.Format("{0}.OnAnimationKeyframe() Requires non-null for keyframeName={1}.", GetType().Name, keyframeName));
            }
        }

        protected virtual void OnAnimationStop() {
            _OnAnimationStop.Invoke(RequiredComponent);
        }
    }
}
