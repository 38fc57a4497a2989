/*
 * Central store of numeric limits, defaults, editor layout values and inspector strings for the
 * audio components, mostly grouped as Min/Default/Max sets. A few static helpers sit at the end: a
 * volume-to-decibel conversion, a short display name for an asset type, an inspector x-position
 * calculation, and a lookup from a serialized property path to a tooltip. The class holds no
 * state; every member is a constant or a pure function of its arguments.
 */
using NORLAFEN.Components.Audio;
using UnityEngine;

namespace NORLAFEN.Components.Audio
{
	public static class AudioConstants
	{
		/// <summary>
		/// These are ascending log levels from 0 to 3; AudioComposition passes 3 for its
		/// solo-change and meta-wait messages.
		/// </summary>
		public const int LogLevelAlways = 0;
		public const int LogLevelCommon = 1;
		public const int LogLevelMedium = 2;
		public const int LogLevelRare = 3;
		
		/// <summary>
		/// This shares the value 2 with LogLevelMedium, so state-conflict messages log at that
		/// level.
		/// </summary>
		public const int LogLevelStateConflict = 2;

		/// <summary>
		/// The value is -1, the same value TimeSignature gives Upper and Lower before its
		/// constructor assigns them.
		/// </summary>
		public const int UnsetInt = -1;
		public const int DefaultAudioSourceIndex = 0;
		
		#region AudioPlayableSettings
		
		#region AudioPlayable - Locked
		
		/// <summary>
		/// Source index limits start at 0, matching DefaultAudioSourceIndex.
		/// </summary>
		public const int PreferredAudioSourceIndexMin = 0;
		public const int PreferredAudioSourceIndexDefault = 0;
		
		/// <summary>
		/// The play delay ranges over 0..10, while the loop delay below ranges over -10..10, so
		/// only the loop delay may be negative.
		/// </summary>
		public const int DelayBeforePlayMin = 0;
		public const int DelayBeforePlayDefault = 0;
		public const int DelayBeforePlayMax = 10;

		/// <summary>
		/// Attack, hold and decay minimums are all 0. Defaults exist only for volume attack (0.01),
		/// volume decay (0.1) and pitch attack (0), and pitch attack alone has an upper figure,
		/// 0.5.
		/// </summary>
		public const float VolumeAttackMin = 0f;
		public const float VolumeAttackDefault = 0.01f;
		
		public const float VolumeHoldMin = 0f;
		
		public const float VolumeDecayMin = 0f;
		public const float VolumeDecayDefault = 0.1f;

		public const float PitchAttackMin = 0f;
		public const float PitchAttackDefault = 0f;
		public const float PitchAttackMaxAdvisable = 0.5f;

		public const float PitchHoldMin = 0f;
			
		public const float PitchDecayMin = 0f;
		

		public const int DelayBeforeLoopMin = -10;
		public const int DelayBeforeLoopDefault = 0;
		public const int DelayBeforeLoopMax = 10;

		/// <summary>
		/// LoopCountMin, LoopCountDefault and LoopCountInfinite are all -1, so the default loop
		/// count is infinite and the lowest allowed value is the infinite marker; finite counts go
		/// up to 10.
		/// </summary>
		public const int LoopCountMin = -1;
		public const int LoopCountDefault = -1;
		public const int LoopCountMax = 10;
		public const int LoopCountInfinite = -1;
		
		/// <summary>
		/// Every kind of loop point has a floor of 0; MusicMeta enforces the same floor on its
		/// computed loop point with Mathf.Max.
		/// </summary>
		public const int SettingsLoopPointMin = 0;

		public const int MetaLoopPointMin = 0;
		public const int LoopPointMin = 0;

		public const float StartMin = 0f;
		public const float StartDefault = 0f;
		public const float StartMax = 1f;
		
		/// <summary>
		/// InterruptType.Always is the default for the behaviour TooltipInterruptType describes,
		/// namely what happens when Play() is called while already playing.
		/// </summary>
		public const InterruptType InterruptTypeDefault = InterruptType.Always;
		
		/// <summary>
		/// These time signature, BPM and bar limits hold the same values that MusicMeta and
		/// TimeSignature clamp to with literals (1..8, 1..200, 1..8), along with the same 4/4, 120
		/// BPM and 4-bar defaults, so a change here must be mirrored there.
		/// </summary>
		public const int TimeSignature_LowerMin = 1;
		public const int TimeSignature_LowerDefault = 4;
		public const int TimeSignature_LowerMax = 8;

		public const int TimeSignature_UpperMin = 1;
		public const int TimeSignature_UpperDefault = 4;
		public const int TimeSignature_UpperMax = 8;

		public const int BPMMin = 1;
		public const int BPMDefault = 120;
		public const int BPMMax = 200;

		public const int BarsMin = 1;
		public const int BarsDefault = 4;
		public const int BarsMax = 8;

		#endregion AudioPlayable - Locked

		#region AudioPlayable - From Dropdown

		/// <summary>
		/// Pitch ranges from 0.1 to 10 with a default of 1, so its lower bound stays above 0.
		/// </summary>
		public const float PitchMin = 0.1f;
		public const float PitchDefault = 1f;
		public const float PitchMax = 10f;
		
		/// <summary>
		/// The volume default equals its maximum of 1, which ConvertVolumeToDB maps to 0 dB.
		/// </summary>
		public const float VolumeMin = 0f;
		public const float VolumeDefault = 1f;
		public const float VolumeMax = 1f;
		
		/// <summary>
		/// Release is the Stop() fade-out time described by TooltipRelease, limited to 0..2 and off
		/// (0) by default.
		/// </summary>
		public const float ReleaseMin = 0f;
		public const float ReleaseDefault = 0f;
		public const float ReleaseMax = 2f;
		
		/// <summary>
		/// Concurrent audio is capped between 1 and 32, with a default of 2.
		/// </summary>
		public const int MaxConcurrentAudioMin = 1;
		public const int MaxConcurrentAudioDefault = 2;
		public const int MaxConcurrentAudioMax = 32;
		
		public const int PriorityMin = 0;
		public const int PriorityDefault = 128;
		public const int PriorityMax = 257;
		
		/// <summary>
		/// StereoPan 2D is always applied; whether or not it is audible in a two-speaker configuration depends on the speaker and settings
		/// </summary>
		public const float StereoPanMin = -1f;
		/// <summary>
		/// Max is declared before Default here and in the blocks below; the order has no effect on
		/// const values.
		/// </summary>
		public const float StereoPanMax = 1f;
		public const float StereoPanDefault = 0f;
		
		/// <summary>
		/// SpatialBlend 3D is only applied relative to the Listener
		/// </summary>
		public const float SpatialBlendMin = 0f;
		public const float SpatialBlendMax = 1f;
		public const float SpatialBlendDefault = 0f;
		/// <summary>
		/// A separate 0.9 default is provided for 3D use, against 0 for the general default.
		/// </summary>
		public const float	SpatialBlendDefault3D = 0.9f;
		
		/// <summary>
		/// Doppler level ranges over 0..5 and spread over 0..360, with defaults of 1 and 100.
		/// </summary>
		public const float DopperLevelMin = 0f;
		public const float DopperLevelMax = 5f;
		public const float DopperLevelDefault = 1f;
		
		public const float SpreadMin = 0f;
		public const float SpreadMax = 360f;
		public const float SpreadDefault = 100f;
		
		/// <summary>
		/// Minimum distance cannot fall below 0.1 and is capped at 495, while maximum distance
		/// starts at 0 and reaches 50000.
		/// </summary>
		public const float MinDistanceMin = 0.1f;
		public const float MinDistanceMax = 495f;
		public const float MinDistanceDefault = 0.1f;
		
		public const float MaxDistanceMin = 0f;
		public const float MaxDistanceMax = 50000f;
		public const float MaxDistanceDefault = 100f;
		
		#endregion AudioPlayable - From Dropdown
		
		#endregion AudioPlayableSettings
		#region TimeCurrent
		
		public const float TimeCurrentCloseEnough = 0.2f;
		public const float TimeCurrentOffsetFromMax = 0.01f;
		
		/// <summary>
		/// Seek times and AudioSource times both bottom out at 0.
		/// </summary>
		public const float TimeCurrentCanSeekMin = 0f;
		public const float AudioSourceTimeMin = 0f;

		#endregion TimeCurrent

		#region PropertyDrawers
		
		#region Filters

		#region LowPassMin
		/// <summary>
		/// The low-pass cutoff allows 0, while the high-pass cutoff below starts at 10; both top
		/// out at 22000 with a 5000 default.
		/// </summary>
		public const float LowPass_CutoffFrequencyMin = 0f;
		public const float LowPass_CutoffFrequencyDefault = 5000f;
		public const float LowPass_CutoffFrequencyMax = 22000f;
		
		/// <summary>
		/// Resonance Q ranges over 1..10 with a default of 1, the same as the high-pass Q.
		/// </summary>
		public const float LowPass_LowpassResonanceQMin = 1f;
		public const float LowPass_LowpassResonanceQDefault = 1f;
		public const float LowPass_LowpassResonanceQMax = 10f;
		#endregion LowPassMin

		#region PropertyDrawers - AudioReverbFilterPropertyDrawer - Chorus
			
		/// <summary>
		/// The chorus mixes are fractions from 0 to 1 that each default to 0.5.
		/// </summary>
		public const float Chorus_DryMixMin = 0f;
		public const float Chorus_DryMixDefault = 0.5f;
		public const float Chorus_DryMixMax = 1f;		
			
		public const float Chorus_WetMix1Min = 0f;
		public const float Chorus_WetMix1Default = 0.5f;
		public const float Chorus_WetMix1Max = 1f;		
			
		public const float Chorus_WetMix2Min = 0f;
		public const float Chorus_WetMix2Default = 0.5f;
		public const float Chorus_WetMix2Max = 1f;		
			
		public const float Chorus_WetMix3Min = 0f;
		public const float Chorus_WetMix3Default = 0.5f;
		public const float Chorus_WetMix3Max = 1f;		
			
		/// <summary>
		/// Delay is the only chorus value with a floor above zero (0.1).
		/// </summary>
		public const float Chorus_DelayMin = 0.1f;
		public const float Chorus_DelayDefault = 40f;
		public const float Chorus_DelayMax = 100f;		
			
		public const float Chorus_RateMin = 0f;
		public const float Chorus_RateDefault = 0.8f;
		public const float Chorus_RateMax = 20f;		
			
		public const float Chorus_DepthMin = 0f;
		public const float Chorus_DepthDefault = 0.03f;
		public const float Chorus_DepthMax = 1f;
		#endregion PropertyDrawers - AudioReverbFilterPropertyDrawer - Chorus

		#region PropertyDrawers - AudioReverbFilterPropertyDrawer - Echo
		/// <summary>
		/// Echo delay spans 10..5000 with a default of 500, and both echo mixes default to their
		/// maximum of 1.
		/// </summary>
		public const float Echo_DelayMin = 10f;
		public const float Echo_DelayDefault = 500f;
		public const float Echo_DelayMax = 5000f;

		public const float Echo_DecayRatioMin = 0f;
		public const float Echo_DecayRatioDefault = 0.5f;
		public const float Echo_DecayRatioMax = 1f;

		public const float Echo_WetMixMin = 0f;
		public const float Echo_WetMixDefault = 1f;
		public const float Echo_WetMixMax = 1f;
			
		public const float Echo_DryMixMin = 0f;
		public const float Echo_DryMixDefault = 1f;
		public const float Echo_DryMixMax = 1f;
		#endregion PropertyDrawers - AudioReverbFilterPropertyDrawer - Echo

		#region PropertyDrawers - AudioReverbFilterPropertyDrawer - Distortion
		/// <summary>
		/// Distortion level is a 0..1 fraction that defaults to the midpoint, 0.5.
		/// </summary>
		public const float Distortion_DistortionLevelMin = 0f;
		public const float Distortion_DistortionLevelDefault = 0.5f;
		public const float Distortion_DistortionLevelMax = 1f;
		#endregion PropertyDrawers - AudioReverbFilterPropertyDrawer - Distortion

		#region PropertyDrawers - AudioReverbFilterPropertyDrawer - HighPass
		public const float HighPass_CutoffFrequencyMin = 10f;
		public const float HighPass_CutoffFrequencyDefault = 5000f;
		public const float HighPass_CutoffFrequencyMax = 22000f;

		public const float HighPass_Highpass_ResonanceQMin = 1f;
		public const float HighPass_Highpass_ResonanceQDefault = 1f;
		public const float HighPass_Highpass_ResonanceQMax = 10f;
		#endregion PropertyDrawers - AudioReverbFilterPropertyDrawer - HighPass

		#region PropertyDrawers - AudioReverbFilterPropertyDrawer - Reverb Convolution
		/// <summary>
		/// The reverb integer levels all have a minimum of -10000. Most have a maximum of 0, but
		/// ReflectionsLevel and Level may go positive, up to 1000 and 2000.
		/// </summary>
		public const int Reverb_DryLevel_Max = 0;
		public const int Reverb_DryLevel_Min = -10000;
		public const int Reverb_DryLevel_Default = 0;
			   
		public const int Reverb_Room_Max = 0;
		public const int Reverb_Room_Min = -10000;
		public const int Reverb_Room_Default = - 1000;
			   
		public const int Reverb_Room_HF_Max = 0;
		public const int Reverb_Room_HF_Min = -10000;
		public const int Reverb_Room_HF_Default = -100;
			   
		public const int Reverb_Room_LF_Max = 0;
		public const int Reverb_Room_LF_Min = -10000;
		public const int Reverb_Room_LF_Default = 0;
			   
		/// <summary>
		/// Reverb times and ratios are floats, unlike the integer level values around them.
		/// </summary>
		public const float Reverb_DecayTime_Max = 20f;
		public const float Reverb_DecayTime_Min = 0.1f;
		public const float Reverb_DecayTime_Default = 1.49f;
			   
		public const float Reverb_Decay_HF_Ratio_Max = 2f;
		public const float Reverb_Decay_HF_Ratio_Min = 0.1f;
		public const float Reverb_Decay_HF_Ratio_Default = 0.83f;
			   
		public const int Reverb_ReflectionsLevel_Max = 1000;
		public const int Reverb_ReflectionsLevel_Min = -10000;
		public const int Reverb_ReflectionsLevel_Default = -2602;
			   
		public const float Reverb_ReflectionsDelay_Max = 0.3f;
		public const float Reverb_ReflectionsDelay_Min = 0f;
		public const float Reverb_ReflectionsDelay_Default = 0f;
			   
		public const int Reverb_Level_Max = 2000;
		public const int Reverb_Level_Min = -10000;
		public const int Reverb_Level_Default = 200;
			   
		public const float Reverb_Delay_Max = 0.1f;
		public const float Reverb_Delay_Min = 0f;
		public const float Reverb_Delay_Default = 0.011f;
			   
		/// <summary>
		/// The high reference runs 1000..20000 (default 5000) and the low reference 20..1000
		/// (default 250), so the two ranges meet only at 1000.
		/// </summary>
		public const int Reverb_HF_Reference_Max = 20000;
		public const int Reverb_HF_Reference_Min = 1000;
		public const int Reverb_HF_Reference_Default = 5000;
			   
		public const int Reverb_LF_Reference_Max = 1000;
		public const int Reverb_LF_Reference_Min = 20;
		public const int Reverb_LF_Reference_Default = 250;
			   
		/// <summary>
		/// Diffusion and density both run over 0..100 and default to their maximum.
		/// </summary>
		public const int Reverb_Diffusion_Max = 100;
		public const int Reverb_Diffusion_Min = 0;
		public const int Reverb_Diffusion_Default = 100;
		
		public const int Reverb_Density_Max = 100;
		public const int Reverb_Density_Min = 0;
		public const int Reverb_Density_Default = 100;
		#endregion PropertyDrawers - AudioReverbFilterPropertyDrawer - Reverb Convolution

		#endregion Filters
		#region AudioSnapshot

		/// <summary>
		/// Snapshot intensity defaults to its maximum of 1.
		/// </summary>
		public const int SnapshotIntensityMin = 0;
		public const int SnapshotIntensityDefault = 1;
		public const int SnapshotIntensityMax = 1;
		
		#endregion AudioSnapshot
		#region Editor
		
		/// <summary>
		/// EditorNumberFieldPaddingLeft1 is negative, unlike every other layout value here.
		/// </summary>
		public const float EditorNumberFieldWidth = 60f;
		public const float EditorNumberFieldPaddingLeft1 = -5f;
		public const float EditorNumberFieldPaddingLeft2 = 30f;
		
		public const float EditorButtonWidth1 = 20f;
		public const float EditorButtonWidth2 = 40f;
		public const float EditorButtonWidth3 = 80f;
		
		public const float EditorCheckBoxWidth = 30f;
		public const float EditorCheckBoxPaddingRight = 10f;

		#region Tooltips - Editor

		/// <summary>
		/// These are section header labels; HeaderName_Audio also serves GetAudioAssetShortName as
		/// the text stripped from type names.
		/// </summary>
		public const string HeaderName_SubAssets = "SubAssets";
		public const string HeaderName_Details = "Details";
		public const string HeaderName_Timing = "Timing";
		public const string HeaderName_Required = "Required";
		public const string HeaderName_Optional = "Optional";
		public const string HeaderName_Base = "Base";
		public const string HeaderName_Child = "Child";
		public const string HeaderName_Info = "Info";
		public const string HeaderName_Audio = "Audio";
		public const string HeaderName_Behavior = "Behavior";
		public const string HeaderName_Input = "Input";
		public const string HeaderName_LockedToDropdown = "Locked To Dropdown";
		public const string HeaderName_FreeFromDropdown = "Free From Dropdown";
		public const string HeaderName_Dropdown = "Dropdown";
		public const string HeaderName_AudioDimension_Settings = "AudioDimension Settings";
		public const string HeaderName_Settings = "Settings";
		public const string HeaderName_System = "System";
		public const string HeaderName_Duration = "Duration";
		public const string HeaderName_LoopPoint = "LoopPoint";
		public const string HeaderName_Meta = "Meta";
		public const string HeaderName_Filters = "Filters";
		
		/// <summary>
		/// Labels and tooltips for the preview and reset buttons in asset inspectors.
		/// </summary>
		public const string ButtonMenu = "Menu";
		
		public const string ButtonPlayPreview = "Play Preview";
		public const string TooltipPlayPreview = "Play an edit-time preview of this AudioAsse";
		
		public const string ButtonStopPreview = "Stop Preview";
		public const string TooltipStopPreview = "Stop the edit-time preview of this AudioAsset";

		public const string LabelTestReset = "Reset";

		/// <summary>
		/// MusicMeta and TimeSignature implement SoftReset by calling their full Reset.
		/// </summary>
		public const string ButtonSoftReset = "Soft Reset";
		public const string TooltipSoftReset = "Reset SOME values to defaults.";

		public const string TooltipLoopPointSummary = "A 'Warning' here is ok. But proceed with caution";

		public const string ButtonTextReset = "R";
		
		public const string TooltipIsAutoInteractable = "If true, the Target.interactable is automatically updated based on AudioPlayable.State. This affects the color and alpha for some children.";
		
		public const string ButtonTooltipReset = "Reset";
		
		/// <summary>
		/// Sub-calculations, such as MusicMeta's BPM, Bars and loop point, feed the overall
		/// calculation rather than being used directly.
		/// </summary>
		public const string ButtonTooltipSubCalculation = "Sub-calculation. Not used directly";
		public const string ButtonTooltipOverallCalculation = "Overall calculation";

		public const string ButtonTextFindMyAsset = "Ping Asset";
		public const string TooltipFindMyAsset = "Select this asset in Project Window";
		
		public const string TooltipInfinite = "(Infinite)";
		
		public const string TooltipAudioEventTriggerShared = "When the Target fires the Event Type, the Action Type occurs on the created AudioPlayable.";

		/// <summary>
		/// TooltipAudioLocation and TooltipAudioSettingsAsset both describe a fallback when the
		/// value is unset: a default location, or no overrides.
		/// </summary>
		public const string TooltipAudioLocation = "This determines the 3D location the AudioSource will play from. If unset, a default is used.";

		public const string TooltipAudioSettingsAsset = "Stores overrides used when the Action Type occurs. If unset, none is used.";

		public const string TooltipAudioAsset = "This Asset seeds the created AudioPlayable.";

		public const string FieldAudioAssetInfo = "Info";

		public const string TooltipPreferredAudioSourceIndex = "Use predictable AudioSource index. If unset, a 'next available' index will be calculated for use.";

		public const string TooltipAudioLocationConfig = "Stores settings for this AudioLocation and its AudioSources.";

		public const string TooltipAudioAssetInfo = "Expand for deeper info on Duration and LoopPoint";
		
		public const string TooltipDuration = "The length of the content/configuration";
		
		public const string TooltipLoopPoint = "The end of the length of the content/configuration";
		public const string FieldLoopPoint = "LoopPoint";
		
		public const string Duration = "Duration";
		public const string FieldOriginal = "Original";
		public const string FieldPitched = "Pitched";
		public const string FieldEnvelope = "Envelope";
		
		public const string FieldSettings = "Settings";
		
		public const string FieldMeta = "Meta";
		
		public const string Final = "Final";

		private const string SubCalculation = "This subcalculation is NOT used directly.";
		private const string FinalCalculation = "This final calculation is used directly.";

		public const string TooltipRelease = "Upon Stop(), the volume will 'fade out' over this duration";

		public const string TooltipVolume = "The loudness of the audible content during playback.";

		public const string TooltipPitch = "The frequency of the audible content during playback.";

		public const string TooltipInterruptType = "Determines behavior for when Play() is called while already IsPlaying==true";

		public const string TooltipLoop = "Determines if this AudioAsset loops and how many times";
		
		public const string TooltipDelayBeforePlay = "Delay between Play() call and when audibility begins ";
		public const string TooltipDelayBeforeLoop = "Delay between internal looping call and when audibility for when audibility resumes";

		public const string TooltipMusicMeta = "Optional settings used to describe the timing information of AudioAssets. The primary use case is for music, but may used for any type of AudioAsset.";

		public const string FieldOverride = "Override";

		/// <summary>
		/// This matches MusicMeta: when its override flag is set, BPM, Bars and TimeSignature no
		/// longer drive the meta loop point, which keeps its hand-set value.
		/// </summary>
		public const string TooltipOverride = "If true, BPM, Bars, & TimeSignature are ignored";
		
		/// <summary>
		/// This is the same text as MusicMeta's own Tooltip attributes, which are written as
		/// literals rather than referencing these constants.
		/// </summary>
		public const string TooltipMetaLoopPoint = "The end of the length of the content/configuration. This subcalculation is NOT used directly.";
		
		public const string TooltipBPM = "The tempo in Beats-Per-Minute. This subcalculation is NOT used directly.";
		public const string TooltipBars = "The length, measured in Bars. This subcalculation is NOT used directly.";
		public const string TooltipTimeSignature = "The tempo in beats per bar. This subcalculation is NOT used directly.";

		public const string Summary_UseMeta = "use Meta";
		public const string Summary_None = "None";
		public const string Summary_Warning = "Warning: ";
		/// <summary>
		/// A composite format taking four arguments: the first two are written back to back and the
		/// last two are separated by spaces.
		/// </summary>
		public const string Summary_Format = "{0}{1} of {2} {3}.";

		public const string TooltipAudioClip = "The core Unity container for imported audio data. Used by an AudioSource to play sounds.";
		
		public const string TooltipPlayAudioSettings = "Stores overrides used strictly by AudioPlayable.Play() to affect the audible experience.";
		
		public const string TooltipStopAudioSettings = "Stores overrides used strictly by AudioPlayable.Stop() to affect the audible experience.";
		
		public const string TooltipStart = "Marks the in-point of the AudioClip. Nothing before this point will be heard. The default is 0, meaning that all the AudioClip will be heard.";
		public const string TooltipEnd = "Marks the out-point of the AudioClip. Nothing after this point will be heard. The default is AudioClip.length, meaning that all of the AudioClip will be heard.";
			
		public const string TooltipEnvelopes = "Wrapper for the Envelope instances of Volume and Pitch.";
		
		public const string TooltipEnvelopeMinValue = "The minimum allowed value";
		
		public const string TooltipEnvelopeMaxValue = "The maximum allowed value";
		
		/// <summary>
		/// Envelope attack, hold and decay tooltips; TooltipEnvelopeDuration states that their sum
		/// is the envelope duration.
		/// </summary>
		public const string TooltipEnvelopeAttack = "Determines over how much time will property value change from 0% to 100% as audibility begins";
		
		public const string TooltipEnvelopeHold = "Determines over how much time will property value stay at 100%";
		
		public const string TooltipEnvelopeDecay = "Determines over how much time will property change from 100% to 0% as sound ends.";

		public const string TooltipEnvelopeDuration = "Attack + Hold + Decay. This subcalculation is NOT used directly.";
		
		public const string AudioLocationGameObjectName = "AudioLocation";
		
		/// <summary>
		/// Inserted after the tools root in CreateAssetMenu paths, so AudioCompositionAsset's entry
		/// ends in Audio/Create AudioCompositionAsset.
		/// </summary>
		public const string AudioMenuPath = "Audio/";

		/// <summary>
		/// These are private help targets; the public help constants below alias them, so several
		/// editor components share one target.
		/// </summary>
		private const string HelpURL_AudioComponent_NonCoder_User_Manual				= "https://docs.example/wiki/display/TOOL/Audio+Component+-+NonCoder+User+Manual";
		private const string HelpURL_AudioComponent_Coder_User_Manual					= "https://docs.example/wiki/display/TOOL/Audio+Component+-+Coder+User+Manual";
		private const string HelpURL_AudioComponent_AudioAssets_And_AudioPlayables		= "https://docs.example/wiki/pages/viewpage.action?pageId=64487664";
		
		public  const string HelpURL_AudioLocationConfig	= "https://docs.example/wiki/pages/viewpage.action?pageId=75169947";
		public  const string HelpURL_AudioLocation			= "https://docs.example/wiki/pages/viewpage.action?pageId=75169947";
		public  const string HelpURL_AudioEventTrigger		= HelpURL_AudioComponent_NonCoder_User_Manual;
		public  const string HelpURL_AudioLibrary			= HelpURL_AudioComponent_Coder_User_Manual;
		public  const string HelpURL_AudioManager			= HelpURL_AudioComponent_Coder_User_Manual;

		public  const string HelpURL_AudioAsset				= HelpURL_AudioComponent_AudioAssets_And_AudioPlayables;
		#endregion Tooltips - Editor
		#endregion Editor
		#endregion PropertyDrawers

		/// <summary>
		/// Converts a linear volume to decibels as 20·log10(volume), with volume floored at 0.0001
		/// so that 0 gives -80 dB instead of negative infinity. A volume of 1 gives 0 dB, and 0.5
		/// gives about -6.02 dB.
		/// </summary>
		public static float ConvertVolumeToDB(float volume)
		{
			return 20f * Mathf.Log10(Mathf.Max(volume, 0.0001f));
		}

		/// <summary>
		/// Removes every "Audio" and "Asset" substring from the runtime type name, so
		/// AudioCompositionAsset becomes "Composition".
		/// </summary>
		public static string GetAudioAssetShortName(AudioAsset audioAsset)
		{
			return audioAsset.GetType().Name.Replace(HeaderName_Audio, string.Empty).Replace("Asset", string.Empty);
		}

		/// <summary>
		/// Subtracts the rect's x and a fixed 16 from the label width; for example, a label width
		/// of 150 at x 20 gives 114.
		/// </summary>
		public static float GetInspectorMidpointX(float editorGUIUtilityLabelWidth, Rect position)
		{
			return editorGUIUtilityLabelWidth - position.x - 16f;
		}
		/// <summary>
		/// Matches by ordinal, case-sensitive substring in the order written, so the first hit
		/// wins: a path containing "_loop" returns the loop tooltip even if a later key also
		/// appears.
		/// </summary>
		public static string GetPropertyDrawerTooltip(string propertyPath)
		{
			if (propertyPath.Contains("_loop"))
			{
				return AudioConstants.TooltipLoop;
			}
			else if (propertyPath.Contains("_delayBeforePlay"))
			{
				return AudioConstants.TooltipDelayBeforePlay;
			}
			else if (propertyPath.Contains("_delayBeforeLoop"))
			{
				return AudioConstants.TooltipDelayBeforeLoop;
			}
			else if (propertyPath.Contains("_release"))
			{
				return AudioConstants.TooltipRelease;
			}
			else if (propertyPath.Contains("_envelopes"))
			{
				return AudioConstants.TooltipEnvelopes;
			}
			else if (propertyPath.Contains("_musicMeta"))
			{
				return AudioConstants.TooltipMusicMeta;
			}
			// An unmatched path returns a visible placeholder message naming the path, rather than
			// throwing or returning null.
			return "!!Fix Immediately. Can't find a tooltip for " + propertyPath;
		}
	}
}
