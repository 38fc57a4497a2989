using System;
using NORLAFEN.Common;
using UnityEngine;

namespace NORLAFEN.RunnerCore.Character
{
    /// <summary>The ballistic jump: rising to a height under a (negative) gravity.</summary>
    public static class JumpUtils
    {
        public struct JumpCurve
        {
            public float Height;
            public float Gravity;
            public float EndOffsetY;

            public void DrawGizmo(Vector3 origin, float speed)
            {
                JumpCurve curve = this;
                float duration = JumpTime(0f, EndOffsetY, Height, Gravity);
                Func<float, Vector3> trajectory = t => origin + new Vector3(0f, RelativeJumpY(t, curve.Height, curve.Gravity), t * speed);
                DebugUtils.DrawFunction(trajectory, 0f, duration, 20, Gizmos.DrawLine);
            }
        }

        public static float JumpStartSpeed(float height, float gravity)
        {
            return Mathf.Sqrt(-2f * gravity * height);
        }

        public static float JumpApexTime(float height, float gravity)
        {
            return Mathf.Sqrt(2f * height / -gravity);
        }

        public static float RelativeJumpY(float t, float height, float gravity)
        {
            return JumpStartSpeed(height, gravity) * t + 0.5f * gravity * t * t;
        }

        /// <summary>Time in the air until the fall passes startY + endOffsetY; NaN when the jump does not reach it.</summary>
        public static float JumpTime(float startY, float endOffsetY, float height, float gravity)
        {
            float v0 = JumpStartSpeed(height, gravity);
            float endY = startY + endOffsetY;
            return (-v0 - Mathf.Sqrt(v0 * v0 + 2f * gravity * (endY - startY))) / gravity;
        }

        /// <summary>Height at time t of the parabola under gravity from startY (t = 0) to endY (t = duration).</summary>
        public static float EvaluateJump(float startY, float endY, float gravity, float duration, float t)
        {
            float v0 = (endY - startY - 0.5f * gravity * duration * duration) / duration;
            return startY + v0 * t + 0.5f * gravity * t * t;
        }
    }
}
