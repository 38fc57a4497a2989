// Stand-in for UnityEngine's animation and particle modules: Animation (legacy clips), Animator (states played from its
// controller's clips), AnimationClip with its AnimationEvents, AnimationState and ParticleSystem. Nothing is drawn or
// moved: a playing clip's time advances by Time.deltaTime each frame (after Update) while its component is active and
// enabled; a clip that does not loop stops at its end. The Animator sends the events its clip passes to its GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public partial class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool isLooping => wrapMode == WrapMode.Loop;
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

		/// <summary>Sends the events of the clip's time from (included) to to (excluded) as messages to the target; a looping clip repeats them.</summary>
		internal void SendEvents(GameObject target, float from, float to)
		{
			if (length <= 0f) return;
			for (float cycle = isLooping ? Mathf.Floor(from / length) * length : 0f; cycle < to; cycle += length)
			{
				foreach (AnimationEvent e in events)
					if (cycle + e.time >= from && cycle + e.time < to) target.SendMessage(e.functionName, e.objectReferenceParameter);
				if (!isLooping) break;
			}
		}
	}

	public class AnimationState
	{
		internal AnimationState(AnimationClip clip) { this.clip = clip; }
		public AnimationClip clip { get; }
		public float length => clip.length;
		public float time { get; set; }
	}

	public partial class Animation : Behaviour
	{
		private AnimationState _state;
		private bool _isPlaying;

		public AnimationClip clip { get; set; }
		public bool isPlaying => _isPlaying;
		public AnimationState this[string name] => clip != null && clip.name == name ? State : null;
		private AnimationState State => _state != null && _state.clip == clip ? _state : (_state = new AnimationState(clip));

		public bool Play()
		{
			if (clip == null) return false;
			State.time = 0f;
			_isPlaying = true;
			AnimationClock.Add(this);
			return true;
		}

		public void Stop()
		{
			_isPlaying = false;
			if (_state != null) _state.time = 0f;
		}

		internal void Advance(float deltaTime)
		{
			if (!_isPlaying) return;
			State.time += deltaTime;
			if (!clip.isLooping && State.time >= clip.length) Stop();
		}
	}

	public partial class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(AnimationClip clip, float time)
		{
			length = clip.length;
			loop = clip.isLooping;
			normalizedTime = length > 0f ? time / length : 0f;
		}
		public float length { get; }
		public bool loop { get; }
		public float normalizedTime { get; }
	}

	public partial class Animator : Behaviour
	{
		private AnimationClip _stateClip;
		private float _stateTime;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>Plays the state of that name: the controller's clip of that name, from its start.</summary>
		public void Play(string stateName)
		{
			_stateClip = runtimeAnimatorController != null ? Array.Find(runtimeAnimatorController.animationClips, c => c.name == stateName) : null;
			_stateTime = 0f;
			AnimationClock.Add(this);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _stateClip != null ? new AnimatorStateInfo(_stateClip, _stateTime) : default;

		internal void Advance(float deltaTime)
		{
			if (_stateClip == null) return;
			_stateTime += deltaTime;
			_stateClip.SendEvents(gameObject, _stateTime - deltaTime, _stateTime);
		}
	}

	internal static class AnimationClock
	{
		private static readonly List<Behaviour> s_players = new List<Behaviour>();

		static AnimationClock() { EngineHost.FrameTick += Tick; }

		internal static void Add(Behaviour player) { if (!s_players.Contains(player)) s_players.Add(player); }

		private static void Tick()
		{
			s_players.RemoveAll(p => p == null);
			foreach (Behaviour player in s_players.ToArray())
			{
				if (!player.isActiveAndEnabled) continue;
				if (player is Animation animation) animation.Advance(Time.deltaTime);
				else ((Animator)player).Advance(Time.deltaTime);
			}
		}
	}

	public partial class ParticleSystem : Component
	{
		private bool _isPlaying;
		private bool _emissionEnabled = true;

		public bool isPlaying => _isPlaying;
		public bool isStopped => !_isPlaying;
		public EmissionModule emission => new EmissionModule(this);

		public void Play() => _isPlaying = true;
		public void Stop() => _isPlaying = false;

		public struct EmissionModule
		{
			private readonly ParticleSystem _system;
			internal EmissionModule(ParticleSystem system) { _system = system; }
			public bool enabled { get => _system._emissionEnabled; set => _system._emissionEnabled = value; }
		}
	}
}
