// Stand-in for UnityEngine's physics module: box, sphere and capsule colliders (boxes may be rotated), Rigidbody, the
// queries Raycast, Linecast, OverlapSphere(NonAlloc) and CapsuleCast against layer masks, and the trigger enter and exit
// messages, delivered each frame from EngineHost.PhysicsTick. Each shape is a box (flat down to a segment or a point for
// spheres and capsules) grown by a radius; queries use the exact distance to it, which is convex along a line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform => collider != null ? collider.transform : null;
	}

	internal struct Shape
	{
		public Vector3 Center, Half;
		public Quaternion Rotation;
		public float Radius;

		public Shape(Vector3 center, Quaternion rotation, Vector3 half, float radius)
		{
			Center = center; Rotation = rotation; Half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z)); Radius = radius;
		}

		public Vector3 Axis(int i) => Rotation * new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0);
		public Vector3 Extents => new Vector3(Reach(Vector3.right), Reach(Vector3.up), Reach(Vector3.forward));
		public float Reach(Vector3 axis) => Mathf.Abs(Vector3.Dot(Axis(0), axis)) * Half.x + Mathf.Abs(Vector3.Dot(Axis(1), axis)) * Half.y + Mathf.Abs(Vector3.Dot(Axis(2), axis)) * Half.z + Radius;
		/// <summary>A sphere or capsule: its box is a point or a segment.</summary>
		public bool IsSegment => (Half.x > 0 ? 1 : 0) + (Half.y > 0 ? 1 : 0) + (Half.z > 0 ? 1 : 0) <= 1;
		public Vector3 End(float sign) => Center + Rotation * Half * sign;

		public float Distance(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(Rotation) * (p - Center);
			Vector3 d = new Vector3(Mathf.Abs(q.x) - Half.x, Mathf.Abs(q.y) - Half.y, Mathf.Abs(q.z) - Half.z);
			return Vector3.Max(d, Vector3.zero).magnitude + Mathf.Min(Mathf.Max(d.x, Mathf.Max(d.y, d.z)), 0f) - Radius;
		}

		public Vector3 Normal(Vector3 p)
		{
			const float e = 1E-3f;
			return new Vector3(Distance(p + new Vector3(e, 0, 0)) - Distance(p - new Vector3(e, 0, 0)),
				Distance(p + new Vector3(0, e, 0)) - Distance(p - new Vector3(0, e, 0)),
				Distance(p + new Vector3(0, 0, e)) - Distance(p - new Vector3(0, 0, e))).normalized;
		}

		/// <summary>The least distance from the segment a-b to the shape, and the segment's point that has it.</summary>
		public float Distance(Vector3 a, Vector3 b, out Vector3 closest)
		{
			var self = this;
			closest = a == b ? a : Vector3.LerpUnclamped(a, b, Physics.ArgMin(t => self.Distance(Vector3.LerpUnclamped(a, b, t)), 0f, 1f));
			return Distance(closest);
		}
	}

	public partial class Collider
	{
		static Collider() { EngineHost.PhysicsTick += Physics.Simulate; }

		[field: SerializeField] public bool isTrigger { get; set; }
		[field: SerializeField] public bool enabled { get; set; } = true;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public Bounds bounds { get { var s = GetShape(); return new Bounds(s.Center, s.Extents * 2f); } }
		internal virtual Shape GetShape() => new Shape(transform.position, transform.rotation, Vector3.zero, 0f);
		internal float Scale => Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Max(Mathf.Abs(transform.lossyScale.y), Mathf.Abs(transform.lossyScale.z)));
	}

	public partial class BoxCollider
	{
		[field: SerializeField] public Vector3 center { get; set; }
		[field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
		internal override Shape GetShape() => new Shape(transform.TransformPoint(center), transform.rotation, Vector3.Scale(size, transform.lossyScale) * 0.5f, 0f);
	}

	public partial class SphereCollider
	{
		[field: SerializeField] public Vector3 center { get; set; }
		[field: SerializeField] public float radius { get; set; } = 0.5f;
		internal override Shape GetShape() => new Shape(transform.TransformPoint(center), transform.rotation, Vector3.zero, radius * Scale);
	}

	public partial class CapsuleCollider
	{
		[field: SerializeField] public Vector3 center { get; set; }
		[field: SerializeField] public float radius { get; set; } = 0.5f;
		[field: SerializeField] public float height { get; set; } = 2f;
		/// <summary>The axis of the capsule: 0 x, 1 y, 2 z.</summary>
		[field: SerializeField] public int direction { get; set; } = 1;
		internal override Shape GetShape()
		{
			var half = Vector3.zero;
			half[direction] = Mathf.Max(0f, height * 0.5f - radius) * Scale;
			return new Shape(transform.TransformPoint(center), transform.rotation, half, radius * Scale);
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		private static readonly int[] s_ignoredLayers = new int[32];
		private static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(origin, direction, out _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			First(Cast(origin, origin, 0f, direction, maxDistance, layerMask), out hitInfo);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(ray.origin, ray.origin, 0f, ray.direction, maxDistance, layerMask).ToArray();
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
			Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			First(Cast(point1, point2, radius, direction, maxDistance, layerMask), out hitInfo);

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
			Colliders(layerMask).Where(c => c.GetShape().Distance(position) <= radius).ToArray();
		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
		{
			var found = OverlapSphere(position, radius, layerMask);
			int count = Mathf.Min(found.Length, results.Length);
			Array.Copy(found, results, count);
			return count;
		}

		/// <summary>The project's layer collision matrix: which layers' colliders never touch (for triggers).</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { s_ignoredLayers[layer1] |= 1 << layer2; s_ignoredLayers[layer2] |= 1 << layer1; }
			else { s_ignoredLayers[layer1] &= ~(1 << layer2); s_ignoredLayers[layer2] &= ~(1 << layer1); }
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (s_ignoredLayers[layer1] & (1 << layer2)) != 0;

		// --------------------------------------------------------------------
		private static IEnumerable<Collider> Colliders(int mask) =>
			EngineHost.FindObjects(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);

		private static bool First(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.FirstOrDefault();
			return hits.Count > 0;
		}

		/// <summary>Sweeps the segment a-b grown by radius along direction; the hits nearest first. Colliders it starts in are not hit, as in Unity.</summary>
		private static List<RaycastHit> Cast(Vector3 a, Vector3 b, float radius, Vector3 direction, float maxDistance, int mask)
		{
			direction = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (var c in Colliders(mask))
			{
				Shape s = c.GetShape();
				float reach = Mathf.Min(maxDistance, (s.Center - a).magnitude + (b - a).magnitude + s.Extents.magnitude + radius);
				Func<float, float> gap = t => s.Distance(a + direction * t, b + direction * t, out _) - radius;
				// March by the gap, which the sweep cannot close in less; the gap is convex in t, so once it
				// stops shrinking it never closes.
				float at = 0f, left = gap(0f);
				if (left <= 0f || left > reach || gap(1E-3f) >= left) continue;
				for (int i = 0; i < 200 && left > 1E-4f && at <= reach; i++)
				{
					float next = gap(at + left);
					if (next >= left) break;
					at += left;
					left = next;
				}
				if (left > 1E-3f || at > reach) continue;
				s.Distance(a + direction * at, b + direction * at, out Vector3 p);
				Vector3 normal = s.Normal(p);
				hits.Add(new RaycastHit { distance = at, normal = normal, point = p - normal * s.Distance(p), collider = c });
			}
			return hits.OrderBy(h => h.distance).ToList();
		}

		/// <summary>Where the convex f is least on [lo, hi].</summary>
		internal static float ArgMin(Func<float, float> f, float lo, float hi)
		{
			for (int i = 0; i < 30; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (f(m1) < f(m2)) hi = m2; else lo = m1;
			}
			return (lo + hi) * 0.5f;
		}

		private static bool Overlap(Shape a, Shape b)
		{
			if (b.IsSegment) (a, b) = (b, a);
			if (a.IsSegment) return b.Distance(a.End(-1f), a.End(1f), out _) <= a.Radius;
			Vector3 between = b.Center - a.Center;
			for (int i = 0; i < 15; i++)
			{
				Vector3 axis = i < 3 ? a.Axis(i) : i < 6 ? b.Axis(i - 3) : Vector3.Cross(a.Axis((i - 6) / 3), b.Axis((i - 6) % 3));
				if (axis.sqrMagnitude < 1E-8f) continue;
				axis = axis.normalized;
				if (Mathf.Abs(Vector3.Dot(between, axis)) > a.Reach(axis) + b.Reach(axis)) return false;
			}
			return true;
		}

		/// <summary>The physics step: sends OnTriggerEnter and OnTriggerExit for the pairs that began or stopped touching.</summary>
		internal static void Simulate()
		{
			var colliders = Colliders(AllLayers).Select(c => (c, body: c.attachedRigidbody, shape: c.GetShape(), bounds: c.bounds)).ToList();
			var touching = new HashSet<(Collider, Collider)>();
			foreach (var a in colliders.Where(x => x.body != null))
				foreach (var b in colliders)
					if ((a.c.isTrigger || b.c.isTrigger) && a.body != b.body && !GetIgnoreLayerCollision(a.c.gameObject.layer, b.c.gameObject.layer)
						&& a.bounds.Intersects(b.bounds) && Overlap(a.shape, b.shape))
						touching.Add(a.c.GetInstanceID() < b.c.GetInstanceID() ? (a.c, b.c) : (b.c, a.c));
			var previous = s_touching;
			s_touching = touching;
			foreach (var pair in touching.Where(p => !previous.Contains(p)).ToList()) Send(pair, "OnTriggerEnter");
			foreach (var pair in previous.Where(p => !touching.Contains(p) && p.Item1 != null && p.Item2 != null
				&& p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy).ToList()) Send(pair, "OnTriggerExit");
		}

		private static void Send((Collider a, Collider b) pair, string message)
		{
			foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
			{
				if (self == null || other == null) continue;
				self.gameObject.SendMessage(message, other);
				var body = self.attachedRigidbody;
				if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, other);
			}
		}
	}
}
