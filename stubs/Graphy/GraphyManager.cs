// Stand-in for Tayx's Graphy (the on-screen FPS/RAM/audio monitor): the manager component, its enums and the state
// the game toggles; it draws nothing.
using UnityEngine;

namespace Tayx.Graphy
{
	public class GraphyManager : MonoBehaviour
	{
		public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }
		public enum ModulePosition { TOP_RIGHT, TOP_LEFT, BOTTOM_RIGHT, BOTTOM_LEFT, FREE }

		public bool Active { get; private set; } = true;
		public ModuleState AdvancedModuleState { get; set; } = ModuleState.FULL;

		public void ToggleActive()
		{
			Active = !Active;
		}
	}
}
