// Stand-in for the parts of UnityEngine that the runner's level code uses besides physics: global shader values,
// mesh combining (CombineInstance, IndexFormat), a renderer's matrix, an Animator trigger by name and GUI.changed.
// They keep their state and draw nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public partial class Shader
	{
		private static readonly Dictionary<string, float> s_globalFloats = new Dictionary<string, float>();
		public static void SetGlobalFloat(string name, float value) => s_globalFloats[name] = value;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public partial class Mesh
	{
		public IndexFormat indexFormat { get; set; }

		/// <summary>One mesh of all the instances' vertices, each moved by its matrix, and their triangles.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
		{
			var newVertices = new List<Vector3>();
			var newTriangles = new List<int>();
			foreach (var ci in combine.Where(c => c.mesh != null))
			{
				newTriangles.AddRange(ci.mesh.triangles.Select(i => i + newVertices.Count));
				newVertices.AddRange(ci.mesh.vertices.Select(v => ci.transform.MultiplyPoint3x4(v)));
			}
			vertices = newVertices.ToArray();
			triangles = newTriangles.ToArray();
			RecalculateBounds();
		}
	}

	public partial class Animator
	{
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
	}

	public partial class Renderer
	{
		public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
	}

	public partial class GUI
	{
		/// <summary>True while an inspector control has changed a value; no inspector runs headless.</summary>
		public static bool changed { get; set; }
	}
}

namespace UnityEngine.Rendering
{
	public enum IndexFormat { UInt16, UInt32 }
}
