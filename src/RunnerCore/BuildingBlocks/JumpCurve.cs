/*
 * Marks a launch point that forces a character motor into a jump, and draws the predicted arc as a
 * gizmo.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using NORLAFEN.RunnerCore.Character;
using System;
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
    public class JumpCurve : MonoBehaviour
    {
        public float Speed = 30.0f;
        public float Height = 10.0f;
        public float EndOffsetY;

        /// <summary>
        /// The jump target is 1.5 units ahead of this object in z, at this object's own height.
        /// </summary>
        public void ForceJump(CharacterMotor motor)
        {
            var pos = transform.position;
            motor.ForceJumpTo(pos.z + 1.5f, pos.y, Height, Speed);
        }

        /// <summary>
        /// Needs the runner manager's gravity, so nothing is drawn without it. The arc is sampled
        /// in 20 segments from 0 to the jump duration, with z advancing at Speed.
        /// </summary>
        void OnDrawGizmos()
        {
            if (!RunnerCoreManager.IsInstantiated())
            {
                return;
            }

            var gravity = RunnerCoreManager.Instance.Gravity;
            var jumpDuration = JumpUtils.JumpTime(0.0f, EndOffsetY, Height, gravity);
            Vector3 o = transform.position;
            o.z += 1.5f;

            Func<float, Vector3> trajectoryFunc = (t) =>
            {
                float y = JumpUtils.EvaluateJump(0.0f, EndOffsetY, gravity, jumpDuration, t);
                return o + new Vector3(0.0f, y, t * Speed);
            };

            DebugUtils.DrawFunction(trajectoryFunc, 0.0f, jumpDuration, 20, Gizmos.DrawLine);
        }
    }
}
