using System;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.AnimationEvents;
using NORLAFEN.Components.Audio;
using NORLAFEN.Components.UI;
using NORLAFEN.RunnerCore.Character;
using NORLAFEN.Venus;
using UnityEngine;
using UnityEngine.Audio;

namespace Venus.Start
{
	/// <summary>
	/// The game's audio as the scene, its prefabs and assets hold it; the clips are blank (silent art). The mixer has a
	/// music and an effects group, whose volumes are its exposed MusicVolume and SFXVolume (the AudioSystem's mutes set
	/// them). The looping music and ambience change with the run's events, which also play the stingers; the slices'
	/// buttons click through the UIAudioSystem; the coin plays its pickup effect through the PickupAudioSystem; the jump
	/// pad and the power-up sound when the character enters them; the character's animation clips raise the events its
	/// own sounds and the blockers' sounds play on.
	/// </summary>
	public static class AudioScene
	{
		private const string ClipEventFunction = nameof(AnimationEventsHandler.HandleAnimationClipEvent);

		private static PickupAudioSystem s_pickups;
		private static BlockerAudioSystem s_blockers;
		private static AnimationClipEventAudioConfig[] s_characterSounds;
		private static AnimationClip[] s_characterClips;

		public static AudioMixer Mixer { get; private set; }
		public static AudioMixerGroup Music { get; private set; }
		public static AudioMixerGroup Effects { get; private set; }
		public static UIAudioSystem UIAudio { get; private set; }
		public static LoopingAudioHandler LoopingAudio { get; private set; }

		/// <summary>The mixer and its two groups; the AudioManager's default location plays on the effects group.</summary>
		public static AudioMixer BuildMixer()
		{
			Mixer = new AudioMixer { name = "Mixer" };
			Music = new AudioMixerGroup { name = "Music" };
			Effects = new AudioMixerGroup { name = "SFX" };
			return Mixer;
		}

		/// <summary>The audio systems and assets, and the scene's looping audio with its handlers of the run's events.</summary>
		public static void Build()
		{
			UIAudio = ScriptableObject.CreateInstance<UIAudioSystem>();
			var uiHandler = HandlerPrefab<UIAudioHandler>("UIAudioHandler", "UI", 9);
			GameScene.With(UIAudio, ("_UIAudioHandlerPrefab", uiHandler), ("_normalClick", Sample("NormalClick")), ("_lockedClick", Sample("LockedClick")),
				("_closeClick", Sample("CloseClick")), ("_greenClick", Sample("GreenClick")), ("_redClick", Sample("RedClick")), ("_powerUpClick", Sample("PowerUpClick")),
				("_powerUpFinished", Sample("PowerUpFinished")), ("_powerUpReady", Sample("PowerUpReady")), ("_pitySpinner", Sample("PitySpinner")));
			s_pickups = ScriptableObject.CreateInstance<PickupAudioSystem>();

			AnimationClipEventType jump = ClipEvent("Jump"), laneChange = ClipEvent("LaneChange"), stumble = ClipEvent("Stumble"), die = ClipEvent("Die");
			s_characterSounds = new[] { ClipSound(jump, "CharacterJump"), ClipSound(laneChange, "CharacterSwoosh") };
			s_blockers = ScriptableObject.CreateInstance<BlockerAudioSystem>();
			GameScene.With(s_blockers, ("_blockerAudioHandlerPrefab", HandlerPrefab<BlockerAudioHandler>("BlockerAudioHandler", "Blockers", 2)),
				("_configs", new[] { ClipSound(stumble, "BlockerBump"), ClipSound(die, "BlockerCrash") }));
			s_blockers.Initialize();
			s_characterClips = new[]
			{
				Clip("jump", 0.5f, jump), Clip("laneChange_left", 0.3f, laneChange), Clip("laneChange_right", 0.3f, laneChange),
				Clip("stumble", 0.5f, stumble), Clip("die", 1f, die),
			};

			BuildLoopingAudio();
		}

		private static void BuildLoopingAudio()
		{
			var root = new GameObject("LoopingAudio");
			var handlerObject = new GameObject("LoopingAudioHandler");
			handlerObject.SetActive(false);
			handlerObject.transform.SetParent(root.transform, false);
			LoopingAudio = handlerObject.AddComponent<LoopingAudioHandler>();
			GameScene.With(LoopingAudio, ("_mapSystem", GameScene.Get<MapSystem>("Map")), ("_star1Completed", GameScene.Get<BoolVariable>("Star1Completed")),
				("_vanillaMusicAudioAsset", Sample("MusicVanilla", 120f, true)), ("_bonusMusicAudioeAsset", Sample("MusicBonus", 120f, true)),
				("_endlessMusicAudioAsset", Sample("MusicEndless", 120f, true)), ("_menuMusicAudioAsset", Sample("MusicMenu", 120f, true)),
				("_vanillaAmbienceAudioAsset", Sample("AmbienceVanilla", 60f, true)), ("_bonusAmbienceAudioAsset", Sample("AmbienceBonus", 60f, true)),
				("_endlessAmbienceAudioAsset", Sample("AmbienceEndless", 60f, true)), ("_menuAmbienceAudioAsset", Sample("AmbienceMenu", 60f, true)),
				("_characterDiedStinger", Sample("StingerCharacterDied", 2f)), ("_characterRevivedStinger", Sample("StingerCharacterRevived", 2f)),
				("_runFailedStinger", Sample("StingerRunFailed", 2f)), ("_runSucceededStinger", Sample("StingerRunSucceeded", 2f)),
				("_ingameMusicLocation", Location(root, "IngameMusic", Music, 3)), ("_menuMusicLocation", Location(root, "MenuMusic", Music, 1)),
				("_ingameAmbienceLocation", Location(root, "IngameAmbience", Effects, 3)), ("_menuAmbienceLocation", Location(root, "MenuAmbience", Effects, 1)),
				("_stingerLocation", Location(root, "Stingers", Music, 4)));
			foreach (string snapshot in new[] { "_ingameMusicNormalSnapShot", "_ingameMusicOffSnapShot", "_ingameMusicLowSnapShot", "_ingameAmbienceOnSnapShot",
				"_ingameAmbienceOffSnapShot", "_muteMusicSnapshot", "_unmuteMusicSnapshot", "_muteSFXSnapshot", "_unmuteSFXSnapshot" })
			{
				MainScene.Set(LoopingAudio, snapshot, new AudioMixerSnapshot { name = snapshot.Substring(1) });
			}
			handlerObject.SetActive(true);

			GameScene.On("RunStarted", () => LoopingAudio.TransitionToIngameSoundscape(1f), root);
			GameScene.On("ReviveOffered", LoopingAudio.PlayCharacterDiedStinger, root);
			GameScene.On("CharacterRevived", LoopingAudio.PlayCharacterRevivedStinger, root);
			GameScene.On("RunFailed", LoopingAudio.PlayPitySpinnerStinger, root);
			GameScene.On("RunSucceeded", LoopingAudio.PlayRunSucceededStinger, root);
			GameScene.On("RunFinished", () => LoopingAudio.TransitionToMenuSoundscape(1f), root);
		}

		/// <summary>The coin prefab's pickup effect: a sample for each of its colours, one when it grows a tier.</summary>
		public static void AddPickupAudio(GameObject coin, CharacterTrigger trigger)
		{
			Type colorSamples = typeof(PickupAudio).GetNestedType("ColorSamples", System.Reflection.BindingFlags.NonPublic);
			var samples = Array.CreateInstance(colorSamples, 3);
			foreach (var (color, i) in new[] { (ColorType.Red, 0), (ColorType.Yellow, 1), (ColorType.Blue, 2) })
			{
				object entry = Activator.CreateInstance(colorSamples);
				MainScene.Set(entry, "Color", color);
				MainScene.Set(entry, "SampleAsset", Sample("Coin" + color));
				samples.SetValue(entry, i);
			}
			GameScene.With(coin.AddComponent<PickupAudio>(), ("_pickupAudioSystem", s_pickups), ("_coloredEntity", coin.GetComponent<ColoredEntity>()), ("_characterTrigger", trigger),
				("_growable", coin.GetComponent<GrowableEntity>()), ("_tierChangedSampleAsset", Sample("CoinTier")), ("_samples", samples));
		}

		/// <summary>The sound of a prefab (the jump pad, the power-up) when the character enters its trigger, played at its own location.</summary>
		public static void AddTriggerAudio(GameObject prefab, TriggerBase trigger, string sound)
		{
			var location = GameScene.With(prefab.AddComponent<AudioLocation>(), ("_audioLocationConfig", LocationConfig(sound, Effects, 1)));
			GameScene.With(prefab.AddComponent<CharacterTriggerAudio>(), ("_characterTrigger", trigger), ("_sampleAsset", Sample(sound)), ("_location", location));
		}

		/// <summary>
		/// The character graphics' sounds: its run clips raise clip events (jump, lane change, stumble, death) on its model,
		/// which its own location plays (jump, lane change) and the blockers' audio system plays (stumble, death).
		/// </summary>
		public static void AddCharacterAudio(CharacterGraphics graphics)
		{
			MainScene.Get<RuntimeAnimatorController>(graphics, "_runAnimatorController").animationClips = s_characterClips;
			var events = graphics.Animator.gameObject.AddComponent<AnimationEventsHandler>();
			var location = GameScene.With(graphics.gameObject.AddComponent<AudioLocation>(), ("_audioLocationConfig", LocationConfig("Character", Effects, s_characterSounds.Length)));
			GameScene.With(graphics.gameObject.AddComponent<AnimationClipEventAudioController>(), ("_animationEventsHandler", events), ("_characterAudioLocation", location),
				("_configs", s_characterSounds));
			GameScene.With(graphics.gameObject.AddComponent<BlockerAnimationEventAudioController>(), ("_blockerAudioSystem", s_blockers), ("_animationEventsHandler", events));
		}

		/// <summary>The click of each button on the views' slices: close, yes (green), no and decline (red), power, spin, the others normal.</summary>
		public static void AddButtonAudio(params ViewConfig[] views)
		{
			AddButtonAudio(views.SelectMany(view => view.Slices).ToArray());
		}

		/// <summary>The click of each button under the prefabs (slices, or the parts a slice instantiates), as AddButtonAudio of views gives it.</summary>
		public static void AddButtonAudio(params Component[] prefabs)
		{
			Type buttonType = typeof(ButtonAudio).GetNestedType("ButtonType", System.Reflection.BindingFlags.NonPublic);
			foreach (var prefab in prefabs)
			{
				foreach (var button in prefab.GetComponentsInChildren<NORLAFENButton>(true))
				{
					string name = button.name.ToLowerInvariant();
					string type = name.Contains("close") ? "Close" : name == "yesbutton" ? "Green" : name == "nobutton" || name.Contains("decline") ? "Red"
						: name == "powerbutton" ? "PowerUp" : name == "spinbutton" ? "PitySpinner" : "Normal";
					GameScene.With(button.gameObject.AddComponent<ButtonAudio>(), ("_UIAudioSystem", UIAudio), ("_button", button), ("_buttonType", Enum.Parse(buttonType, type)));
				}
			}
		}

		/// <summary>A prefab of an audio handler: its AudioLocation of so many sources on the effects group.</summary>
		private static T HandlerPrefab<T>(string name, string location, int sources) where T : Component
		{
			var root = EngineHost.MakePrefab(new GameObject(name));
			var audioLocation = GameScene.With(root.AddComponent<AudioLocation>(), ("_audioLocationConfig", LocationConfig(location, Effects, sources)));
			return GameScene.With(root.AddComponent<T>(), ("_audioLocation", audioLocation));
		}

		/// <summary>An AudioLocation of the scene, on its own child.</summary>
		private static AudioLocation Location(GameObject parent, string name, AudioMixerGroup group, int sources)
		{
			var locationObject = new GameObject(name);
			locationObject.SetActive(false);
			locationObject.transform.SetParent(parent.transform, false);
			var location = GameScene.With(locationObject.AddComponent<AudioLocation>(), ("_audioLocationConfig", LocationConfig(name, group, sources)));
			locationObject.SetActive(true);
			return location;
		}

		private static AudioLocationConfig LocationConfig(string name, AudioMixerGroup group, int sources)
		{
			var config = ScriptableObject.CreateInstance<AudioLocationConfig>();
			config.name = name;
			config.AudioMixerGroup = group;
			config.MaxConcurrentAudio = sources;
			return config;
		}

		/// <summary>A sample of a blank clip of so many seconds.</summary>
		private static AudioSampleAsset Sample(string name, float seconds = 0.3f, bool loop = false)
		{
			var sample = AudioSampleAsset.CreateAudioSampleAsset(AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false));
			sample.name = name;
			sample.PlayAudioSettings.Loop.IsEnabled = loop;
			return sample;
		}

		private static AnimationClipEventType ClipEvent(string name)
		{
			var type = ScriptableObject.CreateInstance<AnimationClipEventType>();
			type.name = name;
			return type;
		}

		private static AnimationClipEventAudioConfig ClipSound(AnimationClipEventType clipEvent, string sound)
		{
			var config = ScriptableObject.CreateInstance<AnimationClipEventAudioConfig>();
			config.name = sound;
			return GameScene.With(config, ("_animationClipEventType", clipEvent), ("_audioAsset", Sample(sound)));
		}

		/// <summary>A clip of the character's run animations that raises its clip event as it starts.</summary>
		private static AnimationClip Clip(string name, float length, AnimationClipEventType clipEvent) => new AnimationClip
		{
			name = name,
			length = length,
			events = new[] { new AnimationEvent { time = 0f, functionName = ClipEventFunction, objectReferenceParameter = clipEvent } },
		};
	}
}
