/*
 * Launches any character entering its CharacterTrigger into a forced jump 1.5 units ahead of the
 * pad, using the serialized height and speed, which the IJumpCurve properties also expose. Awake
 * subscribes to the trigger, so the component needs one on the same object; Reset adds it in the
 * editor when it is missing.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.Character;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class JumpPad : MonoBehaviour, IJumpCurve
    {
        [SerializeField]
        private float _targetSpeed = 18.0f;

        [SerializeField]
        private float _height = 10.0f;
        [SerializeField]
        private float _endOffsetY;

        public float Speed { get { return _targetSpeed; } }
        public float Height { get { return _height; } }
        public float EndOffsetY { get { return _endOffsetY; } }

        private void Awake()
        {
            var trigger = GetComponent<CharacterTrigger>();
            trigger.OnCharacterEnter.AddListener(CharacterTrigger_OnCharacterEnter);
        }

        private void Reset()
        {
            CharacterTrigger trigger = GetComponent<CharacterTrigger>();
            if (trigger == null)
            {
                gameObject.AddComponent<CharacterTrigger>();
            }
        }

        /// <summary>
        /// A null motor is ignored.
        /// </summary>
        private void CharacterTrigger_OnCharacterEnter(CharacterMotor motor)
        {
            if (motor != null)
            {
                var pos = transform.position;
                motor.ForceJumpTo(pos.z + 1.5f, pos.y, _height, _targetSpeed);
            }
        }

        /// <summary>
        /// Drawn only while the runner manager exists, since gravity comes from it; the arc is
        /// sampled in 20 segments over the computed jump duration.
        /// </summary>
        void OnDrawGizmos()
        {
            if (!RunnerCoreManager.IsInstantiated())
            {
                return;
            }

            var gravity = RunnerCoreManager.Instance.Gravity;
            var jumpDuration = JumpUtils.JumpTime(0.0f, _endOffsetY, _height, gravity);
            var o = transform.position;
            o.z += 1.5f;

            Func<float, Vector3> trajectoryFunc = (t) =>
            {
                var y = JumpUtils.EvaluateJump(0.0f, _endOffsetY, gravity, jumpDuration, t);
                return o + new Vector3(0.0f, y, t * _targetSpeed);
            };

            DebugUtils.DrawFunction(trajectoryFunc, 0.0f, jumpDuration, 20, Gizmos.DrawLine);
        }
    }
}
