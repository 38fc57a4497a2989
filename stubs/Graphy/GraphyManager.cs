// Stand-in for Tayx's Graphy (the on-screen FPS/RAM/audio monitor): the manager component and its enums; it draws nothing.
using UnityEngine;

namespace Tayx.Graphy
{
	public class GraphyManager : MonoBehaviour
	{
		public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }
		public enum ModulePosition { TOP_RIGHT, TOP_LEFT, BOTTOM_RIGHT, BOTTOM_LEFT, FREE }
	}
}
