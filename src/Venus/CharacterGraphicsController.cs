/*
 * Drives the Animator of a spawned character model from motor and stumble events and from
 * per-frame motor state. Awake subscribes handlers that fire one-shot triggers for lane changes,
 * jumps, dives, rolls, stumbles and deaths. PreRunSetup replaces the model instance under the
 * graphics root and caches its Animator. UpdateFrameAnimationState is called by its owner once per
 * frame and pushes state bools and a speed blend. Every write to the Animator is guarded, so
 * events that arrive while no model exists are ignored.
 */
using UnityEngine;
using NORLAFEN.RunnerCore.Character;


namespace NORLAFEN.Venus
{
    public class CharacterGraphicsController : MonoBehaviour
    {
        [SerializeField]
        Transform _characterGraphicsRoot;

        [SerializeField]
        CharacterMotorEvents _events;

        [SerializeField]
        CharacterMotor _motor;

        [SerializeField]
        CharacterStumble _stumble;



        /// <summary>
        /// Taken from the current Graphics instance. It is null between cleanup and the next setup,
        /// and while the model is still being loaded, which makes every animation call a no-op.
        /// </summary>
        Animator _animator;
        public CharacterGraphics Graphics { get; set; }


        /// <summary>
        /// When the flag is set, the speed blend never falls below OverrideSpeedBlendValue.
        /// </summary>
        public bool OverrideSpeedBlendFlag { get; set; }
        public float OverrideSpeedBlendValue { get; set; }

        void Awake()
        {
            _events.OnLaneChangeStarted.AddListener((int laneDirection) =>
            {
                if (!_animator) return;
                // A direction of zero fires neither trigger.
                if (laneDirection < 0)
                {
                    _animator.SetTrigger("laneChange_left");
                }
                else if (laneDirection > 0)
                {
                    _animator.SetTrigger("laneChange_right");
                }
            });

            _events.OnJumpStarted.AddListener(() =>
            {
                if (_animator) _animator.SetTrigger("jump");
            });

            _events.OnDiveStarted.AddListener(() =>
            {
                if (_animator) _animator.SetTrigger("dive");
            });

            _events.OnRollStarted.AddListener(() =>
            {
                if (_animator) _animator.SetTrigger("roll");
            });

            _stumble.OnStumble.AddListener((DeathCause cause) =>
            {
                if (_animator) _animator.SetTrigger("stumble");
            });

            _stumble.OnKilled.AddListener((DeathCause cause) =>
            {
                if (_animator) _animator.SetTrigger("die");
            });
        }

        public void PreRunSetup(CharacterGraphics graphics)
        {
            // This is cleared first, so that when graphics is null no handler writes to the
            // Animator of the model being destroyed.
            _animator = null;
            if (Graphics != null)
            {
                Object.Destroy(Graphics.gameObject);
            }

            if (graphics != null)
            {
                // The clone is parented under the root with a zeroed local pose so that it lines
                // up with the root. The run controller is assigned before the Animator is cached,
                // and the reviving flag starts false.
                Graphics = Object.Instantiate<CharacterGraphics>(graphics, _characterGraphicsRoot);
                Graphics.transform.localPosition = Vector3.zero;
                Graphics.transform.localRotation = Quaternion.identity;
                Graphics.UseRunAnimations();

                _animator = Graphics.Animator;
                Anim_Reviving(false);
            }
        }

        public void CleanupCharacterGraphics()
        {
            _animator = null;
            if (Graphics != null)
                Object.Destroy(Graphics.gameObject);
        }

        public void UpdateFrameAnimationState()
        {
            if (!_animator) return;

            _animator.SetBool("rolling", _motor.CurrentState == _motor.StateRolling);
            _animator.SetBool("grounded", _motor.Grounded);
            _animator.SetBool("falling", _motor.CurrentState == _motor.StateFalling);
            _animator.SetBool("dead", !_motor.IsActive);

            // InverseLerp clamps the result to 0..1. With a target of 10, a maximum of 20 and a
            // forward velocity of 15, the blend is 0.5, and any speed at or below the target gives
            // 0.
            var blendSpeedValue = Mathf.InverseLerp(_motor.ForwardSpeedTarget, _motor.Config.SpeedBoostMaxSpeed, _motor.Velocity.z);
            if (OverrideSpeedBlendFlag)
            {
                blendSpeedValue = Mathf.Max(blendSpeedValue, OverrideSpeedBlendValue);
            }
            _animator.SetFloat("speed_blend", blendSpeedValue);
        }

        public void Anim_Reviving(bool value)
        {
            if (_animator)
            {
                _animator.SetBool("reviving", value);
            }
        }

        public void Anim_PowerUp()
        {
            if (_animator)
            {
                _animator.SetTrigger("powerUp");
            }
        }
    }
}
