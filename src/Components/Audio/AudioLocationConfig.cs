/*
 * Holds shared AudioSource settings and copies them onto each pooled source through Apply.
 * OnValidate first normalizes fields by AudioDimension: the 1D/2D and 3D presets overwrite pan,
 * blend, doppler, spread and rolloff, while _Custom keeps hand-set values. It then keeps
 * MaxDistance at or above MinDistance. During an inspector change it raises OnValidated so
 * subscribed AudioLocations reapply; otherwise it checks for a missing mixer group.
 */
using NORLAFEN.Components.Audio.Filters;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.AssetValidation;
using NORLAFEN.Components.Utilities.Attributes;
using NORLAFEN.Components.Utilities.Exceptions;
using UnityEngine;
using UnityEngine.Audio;

namespace NORLAFEN.Components.Audio
{
	/// <summary>
	/// <para><see cref="ScriptableObject"/> used to mirror settings of an <see cref="AudioLocation"/>.</para>
	/// <para>Applies settings to each AudioSource on <see cref="AudioLocation"/>.</para>
	/// </summary>
	[CreateAssetMenu(fileName = "New AudioLocationConfig", menuName = "NORLAFEN Tools/Audio/Create AudioLocationConfig", order = 5550)]
	[HelpURL("https://docs.example/wiki/pages/viewpage.action?pageId=75169947")]
	[System.Serializable]
	public class AudioLocationConfig : ScriptableObject, IAsset
	{
		private const string MenuName = "AudioLocationConfig";

		[SectionHeader("Audio")]
		public AudioMixerGroup AudioMixerGroup;

		[Header("Locked To Dropdown")]
		[Range(-1f, 1f)]
		public float StereoPan;
		[Range(0f, 1f)]
		public float SpatialBlend;
		public AudioRolloffMode VolumeRolloff;

		[SectionHeader("Behavior")]
		public PauseBehavior PauseBehavior;
		
		[SectionHeader("Filters")]
		public AudioFilterSettings AudioFilterSettings;

		// NOTE: apply to every AudioSource

		[Range(1, 32)] 
		public int MaxConcurrentAudio = 2;

		[Range(0, 257)] 
		public int Priority = 128;



		[SectionHeader("AudioDimension Settings", order = 0)]
		[Header("Dropdown", order = 1)]
		public AudioDimension AudioDimension = AudioDimension._2D;




		[Range(0f, 5f)] 
		public float DopperLevel = 1f;
		
		[Range(0f, 360f)] 
		public float Spread = 100f;

		[Header("Free From Dropdown")]
		[Range(0.1f, 495f)] 
		public float MinDistance = 0.1f;
		
		[Range(0f, 50000f)] 
		public float MaxDistance = 100f;
		// NOTE: MinDistance should always be <= MaxDistance

		[HideInInspector] 
		private AssetEvent _onValidated = new AssetEvent();
		public AssetEvent OnValidated => _onValidated;
		
		// .------------------------------------
		// UNITY
		// .------------------------------------

		protected void OnValidate()
		{
			switch (AudioDimension)
			{
				case AudioDimension._2D:
				case AudioDimension._1D:
					StereoPan = 0f;
					SpatialBlend = 0f;
					DopperLevel = 1f;
					Spread = 100f;
					VolumeRolloff = AudioRolloffMode.Logarithmic;
					break;
				case AudioDimension._3D:
					StereoPan = 0f;
					DopperLevel = 1f;
					Spread = 100f;
					VolumeRolloff = AudioRolloffMode.Logarithmic;
					// The 3D preset differs from 2D only in SpatialBlend, 0.9 instead of 0.
					SpatialBlend = 0.9f;
					break;
				case AudioDimension._Custom:
					break;
				default:
					// Enum values outside the listed cases throw.
					SwitchDefaultException.Throw(AudioDimension);
					break;
			}
			
			// MinDistance 10 with MaxDistance 5 gives 10, and MaxDistance 60000 gives 50000.
			MaxDistance = Mathf.Clamp(MaxDistance, MinDistance, 50000f);
			
			AudioFilterSettings.OnValidate();
			
			// Listeners hear only changes made during inspector GUI; other validation passes run
			// the mixer-group check instead.
			if (GUI.changed)
			{
				OnValidated.Invoke(this);
			}
			else
			{
				if (AudioMixerGroup == null)
				{
					if (Log.Audio != null)
					{
						Log.Audio.LogErrorFormat(this, "{0}.Apply() AudioMixerGroup cannot be={1}. Set via inspector now.", name, AudioMixerGroup);
					}
					else
					{
						Debug.LogErrorFormat(this, "{0}.Apply() AudioMixerGroup cannot be={1}. Set via inspector now.", name, AudioMixerGroup);
					}
				}
			}
		}

		/// <summary>
		/// Restores defaults only when a mixer group is already assigned.
		/// </summary>
		protected void Reset()
		{
			if (AudioMixerGroup == null)
			{
				return;
			}
			SoftReset();
		}

		// .------------------------------------
		// PUBLIC
		// .------------------------------------

		public void Apply(ref AudioSourceWrapper audioSourceWrapper, AudioLocation audioLocation)
		{
			// Wrappers with a locked mixer group keep their own group.
			if (!audioSourceWrapper.AudioMixerGroupIsLocked)
			{
				audioSourceWrapper.AudioMixerGroup = AudioMixerGroup;
			}

			// Set on every source whatever the config says.
			audioSourceWrapper.AudioSource.playOnAwake = false;
			audioSourceWrapper.AudioSource.bypassReverbZones = true;
			
			audioSourceWrapper.AudioSource.panStereo = StereoPan;
			audioSourceWrapper.AudioSource.spatialBlend = SpatialBlend;
			audioSourceWrapper.AudioSource.dopplerLevel = DopperLevel;
			audioSourceWrapper.AudioSource.spread = Spread;
			audioSourceWrapper.AudioSource.rolloffMode = VolumeRolloff;
			
			audioSourceWrapper.AudioSource.minDistance = MinDistance;
			audioSourceWrapper.AudioSource.maxDistance = MaxDistance;
			
			AudioFilterSettings.Apply(audioSourceWrapper.AudioSource);
		}
		
		// .------------------------------------

		public void SoftReset()
		{
			// Resets filters and the pool, priority and pause defaults, then reruns OnValidate so
			// the 2D preset rewrites pan, blend, doppler, spread and rolloff.
			AudioFilterSettings.Reset();
			
			MaxConcurrentAudio = 2;
			Priority = 128;

			AudioDimension = AudioDimension._2D;
			
			PauseBehavior = PauseBehavior.AutoPause;
			
			AudioDimension = AudioDimension._2D;
			
			OnValidate();
		}

		// .------------------------------------
		// OBJECT
		// .------------------------------------

		public override string ToString()
		{
			ToStringObject toStringObject = new ToStringObject(this, true);
			toStringObject.AddMember("Name", name);
			toStringObject.AddMember("AudioMixerGroup", AudioMixerGroup);
			return toStringObject.ToString();
		}
	}
}
