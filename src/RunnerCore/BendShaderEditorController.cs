using UnityEngine;

namespace NORLAFEN.RunnerCore
{
	[ExecuteInEditMode]
	public class BendShaderEditorController : MonoBehaviour
	{
		[SerializeField] private BendShaderSystem _bendShaderSystem;

#if UNITY_EDITOR
		private void Update()
		{
			_bendShaderSystem.ApplyEditorBend();
		}
#endif
	}
}
