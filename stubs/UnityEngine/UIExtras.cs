// Stand-in for the members of UnityEngine's Animator that the UI's animated transitions call: the controller's
// parameters (set by the host on the RuntimeAnimatorController), name hashes, and triggers, which it keeps; a trigger
// leads to the state named after it when the controller has a clip of that name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimatorControllerParameter
	{
		public string name { get; set; }
	}

	public partial class RuntimeAnimatorController
	{
		public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
	}

	public partial class Animator
	{
		private readonly HashSet<int> _setTriggers = new HashSet<int>();

		public AnimatorControllerParameter[] parameters =>
			runtimeAnimatorController != null ? runtimeAnimatorController.parameters : new AnimatorControllerParameter[0];

		public static int StringToHash(string name) => name.GetHashCode();

		public void SetTrigger(int id)
		{
			_setTriggers.Add(id);
			AnimationClip clip = runtimeAnimatorController != null ? System.Array.Find(runtimeAnimatorController.animationClips, c => StringToHash(c.name) == id) : null;
			if (clip != null) Play(clip.name);
		}
	}
}
