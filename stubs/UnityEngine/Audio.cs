// Stand-in for UnityEngine's audio module: AudioSource, AudioClip, the filter components and UnityEngine.Audio's
// mixer types. They keep the state set on them and sound nothing; a playing AudioSource's time advances with the
// player loop (EngineHost.FrameTick) and it stops at the end of a clip that does not loop. What would be heard is
// logged instead: each clip an AudioSource starts, with its mixer group, and each mixer parameter set.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public partial class AudioClip
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
		}
	}

	public partial class AudioSource
	{
		private static readonly List<AudioSource> s_playing = new List<AudioSource>();
		private float _delay;
		private float _time;

		static AudioSource()
		{
			EngineHost.FrameTick += AdvanceAll;
		}

		public AudioClip clip { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassReverbZones { get; set; }
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float spread { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public bool isPlaying => s_playing.Contains(this);

		/// <summary>The playback position in seconds, within the clip.</summary>
		public float time
		{
			get => _time;
			set => _time = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length);
		}

		public void Play() => PlayDelayed(0f);

		public void PlayDelayed(float delay)
		{
			_delay = Mathf.Max(0f, delay);
			if (clip != null && _time >= clip.length) _time = 0f;
			if (!s_playing.Contains(this)) s_playing.Add(this);
			if (clip != null) Debug.Log($"AudioSource: plays {clip.name} ({(outputAudioMixerGroup != null ? outputAudioMixerGroup.name : "no mixer group")})");
		}

		public void Stop()
		{
			s_playing.Remove(this);
			_time = 0f;
		}

		private static void AdvanceAll()
		{
			foreach (AudioSource source in s_playing.ToArray())
			{
				if (source == null || source.clip == null) { s_playing.Remove(source); continue; }
				if (!source.isActiveAndEnabled) continue;
				float step = Time.unscaledDeltaTime;
				if (source._delay > 0f)
				{
					float waited = Mathf.Min(source._delay, step);
					source._delay -= waited;
					step -= waited;
				}
				source._time += step * source.pitch;
				float length = source.clip.length;
				if (source._time < length) continue;
				if (source.loop && length > 0f) source._time %= length;
				else source.Stop();
			}
		}
	}

	public class AudioChorusFilter : Behaviour
	{
		public float dryMix { get; set; } = 0.5f;
		public float wetMix1 { get; set; } = 0.5f;
		public float wetMix2 { get; set; } = 0.5f;
		public float wetMix3 { get; set; } = 0.5f;
		public float delay { get; set; } = 40f;
		public float rate { get; set; } = 0.8f;
		public float depth { get; set; } = 0.03f;
	}

	public class AudioDistortionFilter : Behaviour
	{
		public float distortionLevel { get; set; } = 0.5f;
	}

	public class AudioEchoFilter : Behaviour
	{
		public float delay { get; set; } = 500f;
		public float decayRatio { get; set; } = 0.5f;
		public float dryMix { get; set; } = 1f;
		public float wetMix { get; set; } = 1f;
	}

	public class AudioReverbFilter : Behaviour
	{
		public float dryLevel { get; set; }
		public float room { get; set; }
		public float roomHF { get; set; }
		public float roomLF { get; set; }
		public float decayTime { get; set; } = 1f;
		public float decayHFRatio { get; set; } = 0.5f;
		public float reflectionsLevel { get; set; } = -10000f;
		public float reflectionsDelay { get; set; }
		public float reverbLevel { get; set; }
		public float reverbDelay { get; set; } = 0.04f;
		public float hfReference { get; set; } = 5000f;
		public float lfReference { get; set; } = 250f;
		public float diffusion { get; set; } = 100f;
		public float density { get; set; } = 100f;
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
		public float lowpassResonanceQ { get; set; } = 1f;
	}

	public class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
		public float highpassResonanceQ { get; set; } = 1f;
	}
}

namespace UnityEngine.Audio
{
	public partial class AudioMixer
	{
		private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

		/// <summary>Sets an exposed parameter (a volume in dB, say).</summary>
		public bool SetFloat(string name, float value)
		{
			_parameters[name] = value;
			Debug.Log($"AudioMixer {this.name}: {name} = {value}");
			return true;
		}

		public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
	}

	public partial class AudioMixerSnapshot
	{
		/// <summary>The time (Time.time) by which the last transition to this snapshot completes; -1 before any.</summary>
		internal float _reachedAt = -1f;

		public void TransitionTo(float timeToReach) => _reachedAt = Time.time + Mathf.Max(0f, timeToReach);
	}
}
