// Stand-in for UnityEngine: the engine types that several areas of the game name. Each is declared here once, with
// its Unity base class, and `partial`: the file of the area that owns it (Physics, Animation, Audio, EventSystems)
// gives it its members.
namespace UnityEngine
{
	public partial class Collider : Component { }
	public partial class BoxCollider : Collider { }
	public partial class SphereCollider : Collider { }
	public partial class CapsuleCollider : Collider { }
	public partial class Collision { }
	public partial class Collider2D : Behaviour { }
	public partial class Collision2D { }
	public partial class Rigidbody : Component { }

	public partial class Animator : Behaviour { }
	public partial class Animation : Behaviour { }
	public partial class AnimationClip : Object { }
	public partial class ParticleSystem : Component { }

	public partial class AudioSource : Behaviour { }
	public partial class AudioClip : Object { }
}

namespace UnityEngine.Audio
{
	public partial class AudioMixer : Object { }
	public partial class AudioMixerGroup : Object { }
	public partial class AudioMixerSnapshot : Object { }
}

namespace UnityEngine.EventSystems
{
	public partial class UIBehaviour : MonoBehaviour { }
	public partial class EventSystem : UIBehaviour { }
	public partial class BaseEventData { }
	public partial class PointerEventData : BaseEventData { }
}
