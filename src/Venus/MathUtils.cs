using UnityEngine;

namespace NORLAFEN.Venus
{
	public static class MathUtils
	{
		/// <summary>The point at t (0..1) of the quadratic Bézier curve from p0 to p2, pulled towards p1.</summary>
		public static Vector3 QuadraticBezier(Vector3 p0, Vector3 p1, Vector3 p2, float t)
		{
			float u = 1f - t;
			return u * u * p0 + 2f * u * t * p1 + t * t * p2;
		}

		/// <summary>Eases from start to end (t 0..1), overshooting and settling back like a spring.</summary>
		public static float Berp(float start, float end, float t)
		{
			t = Mathf.Clamp01(t);
			t = (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			return start + (end - start) * t;
		}
	}
}
