/*
 * Plays several child AudioPlayables in tandem as one container, passing play, pause, seek and
 * stop on to every child. The first child answers queries for the current time and AudioSource. A
 * solo change on one child mutes or unmutes its siblings. Looping waits until every child has
 * stopped playing, and when the asset's MusicMeta is enabled this class does not start the loop
 * check itself.
 */
using System;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using UnityEngine;
using UnityEngine.Audio;

namespace NORLAFEN.Components.Audio
{
	/// <summary>
	/// A container used for Playing AudioAssets with AudioAssetEntrys
	/// </summary>
	public class AudioComposition : AudioContainer
	{
		#region INTERNAL REFERENCES

		public AudioComposition(AudioCompositionAsset audioCompositionAsset, AudioLocation audioLocation, bool isTickable, AudioMixerGroup audioMixerGroup, PlayAudioSettings playAudioSettings = null) :
			base(audioCompositionAsset, audioLocation, isTickable, audioMixerGroup, playAudioSettings) {}

		#endregion INTERNAL REFERENCES

		#region GENERAL

		public AudioCompositionAsset AudioCompositionAsset												{ get { return this.AudioAsset as AudioCompositionAsset; } }

		/// <summary>
		/// Reports the first child's time, or -1 when there are no children.
		/// </summary>
		public override float TimeCurrent																{ get { return AudioPlayableFirst != null ? AudioPlayableFirst.TimeCurrent : -1;} }
		public override void SetTimeCurrent(float timeCurrent, bool willSynchAudioSource)
		{
			for (int i = 0; i < AudioPlayables.Count; i++)
			{
				// Each child gets the requested time adjusted through GetTimeCurrentValid against
				// its own LoopPoint, since children can differ in length.
				AudioPlayables[i].SetTimeCurrent(GetTimeCurrentValid(timeCurrent, AudioPlayables[i].AudioAsset.LoopPoint), willSynchAudioSource);
			}
		}

		public override AudioSource AudioSourceCurrent													{ get { return AudioPlayables != null && AudioPlayables.Count > 0 && AudioPlayables[0].HasAudioSourceCurrent ? AudioPlayables[0].AudioSourceCurrent : null; } }

		protected AudioPlayable AudioPlayableFirst														{ get { return AudioPlayables == null || AudioPlayables.Count == 0 ? null : AudioPlayables[0]; } }

		public override bool IsPaused																	{ get { return base.IsPaused; }
			set
			{
				base.IsPaused = value;
				for (int i = 0; i < AudioPlayables.Count; i++)
				{
					// Children copy the value the base stored, not the raw argument.
					AudioPlayables[i].IsPaused = base.IsPaused;
				}
			}
		}

		protected override void LoopedState_OnEntry()
		{
			// Children are stopped only if none has a LoopPoint longer than the composition's own;
			// if any child is longer, all of them keep playing into the loop.
			bool allHaveSameLoopPoint = true;

			for (int i = 0; i < AudioPlayables.Count; i++)
			{
				if (AudioPlayables[i].AudioAsset.LoopPoint > this.AudioAsset.LoopPoint)
				{
					allHaveSameLoopPoint = false;
					break;
				}
			}

			if (allHaveSameLoopPoint)
			{
				for (int i = 0; i < AudioPlayables.Count; i++)
				{
					if(AudioPlayables[i].IsPlaying)
					{
						AudioPlayables[i].Stop();
					}
				}
			}
			
			base.LoopedState_OnEntry();
		}


		/// <summary>
		/// With no children nothing would play, so the base Play is skipped and an error is logged
		/// instead.
		/// </summary>
		public override void Play()
		{
			if (AudioPlayables.Count > 0)
			{
				base.Play();
			}
			else
			{
				Log.Audio.LogErrorFormat("{0}.Play() FAILED. AudioPlayables.Count={1}. Fix immediately.", this, AudioPlayables.Count);
			}
		}

		protected override void PlayingState_OnEntry()
		{
			base.PlayingState_OnEntry();

			// The base entry runs first; then every child starts, using the temporary play
			// settings when they are present.
			for (int i = 0; i < AudioPlayables.Count; i++)
			{
				if (HasPlayAudioSettingsTemporary)
				{
					AudioPlayables[i].Play(PlayAudioSettingsTemporary);
				}
				else
				{
					AudioPlayables[i].Play();
				}
			}
		}
		#endregion GENERAL

		#region STATE CHANGE-INITIATORS
		public override float Seek(float seconds)
		{
			for (int i = 0; i < AudioPlayables.Count; i++)
			{
				AudioPlayables[i].Seek(seconds);
			}
			return base.Seek(seconds);
		}

		public override void Stop(bool willHonorSettings = true)
		{
			base.Stop(willHonorSettings);

			for (int i = 0; i < AudioPlayables.Count; i++)
			{
				// Children are always stopped with false, whatever willHonorSettings the
				// composition itself was given.
				AudioPlayables[i].Stop(false);
			}
		}

		#endregion STATE CHANGE-INITIATORS

		public override string ToString()
		{
			var toStringObject = new ToStringObject(this, true);
			toStringObject.AddMember("AudioCompositionAsset", this.AudioCompositionAsset.name);
			return toStringObject.ToString();
		}

		protected override void AudioPlayable_OnIsSoloChanged(AudioPlayable audioPlayable)
		{
			// Level 3 is the value AudioConstants.LogLevelRare holds.
			Log.Audio.LogFormat(3, "{0}.AudioPlayable_OnIsSoloChanged() IsSolo={1}", this.Name, audioPlayable.IsSolo);
			bool isSolo = audioPlayable.IsSolo;

			// Soloing one child mutes every sibling and clears their solo flags; un-soloing it
			// unmutes all siblings.
			for(int i = 0; i < AudioPlayables.Count; i++)
			{
				if (AudioPlayables[i] != audioPlayable)
				{
					if (isSolo)
					{
						AudioPlayables[i].IsMuted = true;
						AudioPlayables[i].IsSolo = false;
					}
					else
					{
						AudioPlayables[i].IsMuted = false;
					}
				}
			}
		}

		protected override void AudioPlayableChild_OnPreFinished(AudioPlayable audioPlayable)
		{
			base.AudioPlayableChild_OnPreFinished(audioPlayable);

			bool childrenSayDoLoopCheck = false;
			int finishedCount = 0;
			bool allHaveSameDuration = true;
			float longestDuration = 0;

			// A child counts as finished once it is no longer playing; the duration comparison
			// only feeds the informational log below.
			for (int i = 0; i < AudioPlayables.Count; i++)
			{
				if (!AudioPlayables[i].IsPlaying)
				{
					finishedCount++;
				}

				longestDuration = Mathf.Max(longestDuration, AudioPlayables[i].AudioAsset.LoopPoint);

				if (!Mathf.Approximately(longestDuration, AudioPlayables[i].AudioAsset.LoopPoint))
				{
					allHaveSameDuration = false;
				}
			}
			// With zero children, 0 >= 0 holds, so the loop check is reached at once.
			if (finishedCount >= AudioPlayables.Count)
			{
				if (!allHaveSameDuration)
				{
					Log.Audio.LogFormat("Comp.OnFinished() FYI... allHaveSameDuration={0}. That is ok.", allHaveSameDuration);
				}

				childrenSayDoLoopCheck = true; // wait till all inner AudioPlayable play to completion before loop check, but don't go any further
			}

			// Only a disabled MusicMeta lets the finished children trigger LoopCheck here; when it
			// is enabled, just a warning is logged.
			if (!this.AudioCompositionAsset.MusicMeta.IsEnabled)
			{
				if (childrenSayDoLoopCheck)
				{
					LoopCheck();
				}
			}
			else if (childrenSayDoLoopCheck)
			{
				Log.Audio.LogWarningFormat(3, "Comp.OnFinished() Waiting for my meta, eventhough childrenSayDoLoopCheck={0}", childrenSayDoLoopCheck);												
			}
		}
	}
}
