// Stand-in for UnityEngine's immediate-mode GUI and Gizmos, as far as the audio component names them: the headless
// player has no inspector (GUI.changed stays false) and draws no gizmos.
namespace UnityEngine
{
	public partial class GUI
	{
		/// <summary>True while an inspector control has changed a value; no inspector runs headless.</summary>
		public static bool changed { get; set; }
	}

	public static partial class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
