// Stand-in for the particle and trail members the game's effects set: a gradient, the particle system's main and
// colour-over-lifetime modules, playing and stopping with the children, the particle renderer's trail material and a
// trail's start colour; the Animator's parameters. They keep what is set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Serializable]
	public class Gradient
	{
	}

	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear,
		StopEmitting,
	}

	public partial class ParticleSystem
	{
		private MinMaxGradient _startColor;
		private MinMaxGradient _colorOverLifetime;
		private MinMaxCurve _startLifetime;
		private float _duration = 5f;

		public MainModule main => new MainModule(this);
		public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

		public void Play(bool withChildren)
		{
			foreach (var system in Systems(withChildren)) system.Play();
		}

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			foreach (var system in Systems(withChildren)) system.Stop();
		}

		/// <summary>True while it or a child plays: no particle outlives its system here.</summary>
		public bool IsAlive(bool withChildren = true)
		{
			return System.Array.Exists(Systems(withChildren), system => system.isPlaying);
		}

		private ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

		public struct MinMaxGradient
		{
			public Color color;
			public Gradient gradient;
			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
			public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient { gradient = gradient };
		}

		public struct MinMaxCurve
		{
			public float constant;
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
		}

		public struct MainModule
		{
			private readonly ParticleSystem _system;
			internal MainModule(ParticleSystem system) { _system = system; }
			public MinMaxGradient startColor { get => _system._startColor; set => _system._startColor = value; }
			public MinMaxCurve startLifetime { get => _system._startLifetime; set => _system._startLifetime = value; }
			public float duration { get => _system._duration; set => _system._duration = value; }
		}

		public struct ColorOverLifetimeModule
		{
			private readonly ParticleSystem _system;
			internal ColorOverLifetimeModule(ParticleSystem system) { _system = system; }
			public MinMaxGradient color { get => _system._colorOverLifetime; set => _system._colorOverLifetime = value; }
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
		public Material trailMaterial { get; set; }
		public Mesh mesh { get; set; }
	}

	public partial class TrailRenderer
	{
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
	}

	public partial class Animation
	{
		/// <summary>Plays the clip of that name, when it is the component's clip.</summary>
		public bool Play(string animation) => clip != null && clip.name == animation && Play();
	}

	public partial class Animator
	{
		private readonly Dictionary<string, object> _parameterValues = new Dictionary<string, object>();

		public void SetBool(string name, bool value) => _parameterValues[name] = value;
		public void SetInteger(string name, int value) => _parameterValues[name] = value;
		public void SetFloat(string name, float value) => _parameterValues[name] = value;
	}
}
