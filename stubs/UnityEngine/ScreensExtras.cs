// Stand-in for the members of UnityEngine's Animator, ParticleSystem and EventSystem that the game's screens call: the
// current event system (the last one enabled) and whether a pointer rests over a UI object, the Animator's recorder
// playback, the particles alive.
namespace UnityEngine
{
	public partial class Animator
	{
		/// <summary>Leaves the recorder's playback mode; no recording is played back in the stand-in.</summary>
		public void StopPlayback()
		{
		}
	}

	public partial class ParticleSystem
	{
		/// <summary>The particles alive: the stand-in emits none, it keeps only the state set on it.</summary>
		public int particleCount => 0;
	}
}

namespace UnityEngine.EventSystems
{
	public partial class EventSystem
	{
		public static EventSystem current { get; set; }

		private void OnEnable() => current = this;

		private void OnDisable()
		{
			if (current == this) current = null;
		}

		/// <summary>False between frames: PointerInput delivers a tap whole (enter to exit), so no pointer stays over an object.</summary>
		public bool IsPointerOverGameObject() => false;

		public bool IsPointerOverGameObject(int pointerId) => false;
	}
}
