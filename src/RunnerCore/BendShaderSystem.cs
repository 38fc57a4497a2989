/*
 * Pushes a two-axis bend into the global shader floats _BendX and _BendY, taken either from the
 * serialized default vector or from caller values. Because UseBendInSceneView returns true,
 * ApplyEditorBend always applies the default bend.
 */
using NORLAFEN.Common;
using UnityEngine;

namespace NORLAFEN.RunnerCore
{
	[CreateAssetMenu(menuName = "RunnerCore/BendShaderSystem")]
	public class BendShaderSystem : ScriptableObjectSystem
	{
		public const string UseBendInSceneViewKey = "UseBendInSceneView";
		public const bool UseBendInSceneViewDefault = true;

		[SerializeField] private Vector2 _defaultBend = new Vector2(-0.001f, -0.0005f);

		public void ApplyDefaultBend() => ApplyBend(_defaultBend.x, _defaultBend.y);

		public bool UseBendInSceneView => true;

		public void ApplyEditorBend()
		{
			if (UseBendInSceneView)
				ApplyDefaultBend();
			else
				ApplyBend(0, 0);
		}

		public void ApplyBend(Vector2 bend) => ApplyBend(bend.x, bend.y);
		/// <summary>
		/// Static because it writes only global shader state, which stays set for every shader
		/// reading these globals until the next call.
		/// </summary>
		public static void ApplyBend(float x, float y)
		{
			Shader.SetGlobalFloat("_BendX", x);
			Shader.SetGlobalFloat("_BendY", y);
		}
	}
}
