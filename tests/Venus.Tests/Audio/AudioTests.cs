using System.Collections.Generic;
using NORLAFEN.Common;
using NORLAFEN.Components.AnimationEvents;
using NORLAFEN.Components.Audio;
using NORLAFEN.Components.Audio.Components;
using NORLAFEN.Components.Utilities.Tickable;
using UnityEngine;
using UnityEngine.Audio;
using Venus.Start;
using Xunit;

namespace Venus.Tests.Audio
{
	public class AudioTests : EngineTest
	{
		private readonly AudioManager _audioManager;

		public AudioTests()
		{
			_audioManager = MainScene.BuildAudioManager();
		}

		private AudioLocation Location => _audioManager.GetDefaultAudioLocation();

		private static AudioSampleAsset Sample(string name, float seconds)
		{
			var asset = AudioSampleAsset.CreateAudioSampleAsset(AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false));
			asset.name = name;
			return asset;
		}

		[Fact]
		public void TrackPlaysItsEntriesInOrder()
		{
			var track = (AudioTrack)Location.CreateNewAudioPlayable(AudioTrackAsset.CreateAudioTrackAsset(new List<AudioAsset> { Sample("intro", 0.5f), Sample("verse", 0.25f) }));
			var played = new List<string>();
			track.OnChildPlayed.AddListener(child => played.Add(child.AssetName));
			track.Play();
			Assert.True(EngineHost.RunUntil(() => track.HasFinished, 120));
			Assert.Equal(new[] { "intro", "verse" }, played);
			Assert.InRange(Time.time, 0.74f, 0.82f);
		}

		[Fact]
		public void AudioManagerPausesAndUnpausesItsPlayables()
		{
			var sample = (AudioSample)Location.CreateNewAudioPlayable(Sample("music", 2f));
			sample.Play();
			EngineHost.Run(30);
			_audioManager.IsPaused = true;
			EngineHost.Run(30);
			Assert.True(sample.IsPaused);
			Assert.False(sample.AudioSource.isPlaying);
			Assert.InRange(sample.TimeCurrent, 0.45f, 0.55f);

			_audioManager.IsPaused = false;
			Assert.True(sample.IsPlaying && sample.AudioSource.isPlaying);
			Assert.Equal(sample.TimeCurrent, sample.AudioSource.time, 3);
			EngineHost.Run(30);
			Assert.InRange(sample.TimeCurrent, 0.95f, 1.05f);
		}

		[Fact]
		public void MixerTriggerSetsTheGroupVolumesInDecibels()
		{
			var mixer = new AudioMixer();
			var trigger = new GameObject("Mixer").AddComponent<AudioMixerTrigger>();
			MainScene.Set(trigger, "_audioMixer", mixer);
			trigger.MusicVolume = 0.5f;
			trigger.SFXIsMuted = true;
			Assert.True(mixer.GetFloat("MusicVolume", out float music));
			Assert.True(mixer.GetFloat("SFXVolume", out float sfx));
			Assert.Equal(-6.02f, music, 2);
			Assert.Equal(-80f, sfx);
		}

		[Fact]
		public void SnapshotsTriggerTransitionsToTheHighestSnapshotAtOrBelowTheIntensity()
		{
			AudioMixerSnapshot calm = new AudioMixerSnapshot(), tense = new AudioMixerSnapshot();
			var trigger = new GameObject("Snapshots").AddComponent<AudioSnapshotsTrigger>();
			MainScene.Set(trigger, "_audioMixerSnapshotEntries", new List<AudioMixerSnapshotEntry> { new AudioMixerSnapshotEntry(tense, 0.5f, 1f), new AudioMixerSnapshotEntry(calm, 0f, 1f) });
			trigger.Intensity = 0.7f;
			EngineHost.Frame();
			Assert.Same(tense, trigger.CurrentAudioMixerSnapshot);
			trigger.Intensity = 0.2f;
			EngineHost.Frame();
			Assert.Same(calm, trigger.CurrentAudioMixerSnapshot);
		}

		[Fact]
		public void AudioManagerTicksRegisteredTickablesEachFrame()
		{
			var tickable = new Tickable();
			_audioManager.RegisterTickable(tickable);
			EngineHost.Run(10);
			_audioManager.UnregisterTickable(tickable);
			EngineHost.Run(10);
			Assert.Equal(10, tickable.Ticks);
			Assert.Equal(10 * EngineHost.FrameStep, tickable.Seconds, 4);
		}

		[Fact]
		public void ClipEventAudioWithoutRepeatSkipsTheSameEventTwiceInARow()
		{
			AudioSampleAsset step = Sample("step", 0.2f);
			var config = ScriptableObject.CreateInstance<AnimationClipEventAudioConfig>();
			var stepEvent = ScriptableObject.CreateInstance<AnimationClipEventType>();
			MainScene.Set(config, "_animationClipEventType", stepEvent);
			MainScene.Set(config, "_audioAsset", step);
			MainScene.Set(config, "_repeatType", AudioClipEventRepeatType.NoRepeat);
			var character = new GameObject("Character");
			character.SetActive(false);
			var handler = character.AddComponent<AnimationEventsHandler>();
			var controller = character.AddComponent<AnimationClipEventAudioController>();
			MainScene.Set(controller, "_animationEventsHandler", handler);
			MainScene.Set(controller, "_characterAudioLocation", Location);
			MainScene.Set(controller, "_configs", new[] { config });
			character.SetActive(true);
			int plays = 0;
			_audioManager.GetRegisteredAudioPlayable(step, Location, null).OnPlayed.AddListener(_ => plays++);

			foreach (AnimationClipEventType clipEvent in new[] { stepEvent, stepEvent, ScriptableObject.CreateInstance<AnimationClipEventType>(), stepEvent })
			{
				handler.HandleAnimationClipEvent(clipEvent);
			}
			Assert.Equal(2, plays);
		}

		private class Tickable : ITickable
		{
			public int Ticks;
			public float Seconds;
			public bool IsTickable => true;

			public void OnTick(bool isApplicationFocused, bool isApplicationPaused, float deltaTime)
			{
				Ticks++;
				Seconds += deltaTime;
			}
		}
	}
}
