// Stand-in for Unity's rendering types: Camera, Renderer, Mesh, Material, Texture, Sprite, Graphics, Light.
// They keep the state set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name) => name.GetHashCode();
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; foreach (var kv in source._props) _props[kv.Key] = kv.Value; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }
		public void SetColor(string name, Color value) => _props[name] = value;
		public void SetColor(int id, Color value) => _props[id.ToString()] = value;
		public Color GetColor(string name) => _props.TryGetValue(name, out var v) ? (Color)v : Color.white;
		public Color GetColor(int id) => GetColor(id.ToString());
		public void SetFloat(string name, float value) => _props[name] = value;
		public void SetFloat(int id, float value) => _props[id.ToString()] = value;
		public float GetFloat(string name) => _props.TryGetValue(name, out var v) ? (float)v : 0f;
		public float GetFloat(int id) => GetFloat(id.ToString());
		public void SetInt(string name, int value) => _props[name] = value;
		public void SetVector(string name, Vector4 value) => _props[name] = value;
		public void SetTexture(string name, Texture value) => _props[name] = value;
		public bool HasProperty(string name) => true;
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
	}

	public class MaterialPropertyBlock
	{
		private readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public void SetColor(string name, Color value) => _props[name] = value;
		public void SetColor(int id, Color value) => _props[id.ToString()] = value;
		public void SetFloat(string name, float value) => _props[name] = value;
		public void SetFloat(int id, float value) => _props[id.ToString()] = value;
		public void SetVector(string name, Vector4 value) => _props[name] = value;
		public void Clear() => _props.Clear();
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
		public static Texture2D whiteTexture => new Texture2D(4, 4);
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
		public void Release() { }
	}

	public class Sprite : Object
	{
		public Rect rect { get; set; }
		public Texture2D texture { get; set; }
		public Bounds bounds { get; set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}

	public partial class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public int subMeshCount { get; set; } = 1;
		public int vertexCount => vertices.Length;
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (var v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals() { }
		public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
		public void SetTriangles(List<int> t, int submesh) => triangles = t.ToArray();
		public void SetTriangles(int[] t, int submesh) => triangles = t;
		public void SetUVs(int channel, List<Vector2> uvs) => uv = uvs.ToArray();
		public void SetColors(List<Color> c) => colors = c.ToArray();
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
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Material material { get => _materials.Length > 0 ? _materials[0] : null; set => _materials = new[] { value }; }
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get => _materials; set => _materials = value ?? new Material[0]; }
		public Material[] sharedMaterials { get => materials; set => materials = value; }
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; }
		public bool receiveShadows { get; set; }
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
		public void GetPropertyBlock(MaterialPropertyBlock dest) { }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}
	public class LineRenderer : Renderer
	{
		public int positionCount { get; set; }
		public void SetPosition(int index, Vector3 position) { }
	}
	public class TrailRenderer : Renderer
	{
		public float time { get; set; }
		public bool emitting { get; set; } = true;
		public void Clear() { }
	}

	public enum LightType { Spot, Directional, Point }
	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public LightType type { get; set; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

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
		public static Camera current => main;
		public static Camera[] allCameras => s_cameras.FindAll(c => c != null && c.isActiveAndEnabled).ToArray();
		public Camera() { s_cameras.Add(this); }

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float aspect { get; set; } = (float)Screen.width / Screen.height;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);
		public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix;
		public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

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
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
		public void Render() { }
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count) { }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static void SetQualityLevel(int index) { }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
		public static int GetQualityLevel() => 0;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
