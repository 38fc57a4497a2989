// Stand-in for Unity's rendering types: Camera, Renderer, Mesh, Material, Texture, Sprite, Graphics, QualitySettings.
// They keep the state set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object { }

	public class Material : Object { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public static Texture2D whiteTexture => new Texture2D(4, 4);
	}

	public class Sprite : Object
	{
		public Rect rect { get; set; }
		public Texture2D texture { get; set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public partial class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
		public int subMeshCount { get; set; } = 1;
		public int vertexCount => vertices.Length;
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (var v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get => mesh; set => mesh = value; }
	}

	public partial class Renderer : Component
	{
		private Material[] _materials = new Material[0];
		public bool enabled { get; set; } = true;
		public Material material { get => _materials.Length > 0 ? _materials[0] : null; set => _materials = new[] { value }; }
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get => _materials; set => _materials = value ?? new Material[0]; }
		public Material[] sharedMaterials { get => materials; set => materials = value; }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public partial class TrailRenderer : Renderer { }

	/// <summary>A perspective camera whose conversions follow its transform, field of view and the Screen's size.</summary>
	public class Camera : Behaviour
	{
		private static readonly List<Camera> s_cameras = new List<Camera>();
		public static Camera main
		{
			get
			{
				s_cameras.RemoveAll(c => c == null);
				return s_cameras.Find(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")) ?? s_cameras.Find(c => c.isActiveAndEnabled);
			}
		}
		public Camera() { s_cameras.Add(this); }

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float aspect { get; set; } = (float)Screen.width / Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			if (orthographic)
				return new Vector3(local.x / (orthographicSize * 2f * aspect) + 0.5f, local.y / (orthographicSize * 2f) + 0.5f, local.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			if (Mathf.Abs(h) < 1E-6f) h = 1E-6f;
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			if (orthographic)
				return transform.TransformPoint(new Vector3((v.x - 0.5f) * orthographicSize * 2f * aspect, (v.y - 0.5f) * orthographicSize * 2f, v.z));
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
			return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) { }
	}

	public static class QualitySettings
	{
		public static void SetQualityLevel(int index) { }
	}
}
