/*
 * Defines a composition asset whose child AudioAssets run together. The factory wraps each given
 * asset in an entry and then validates the new instance. OnChanged sets every duration and loop
 * point to the largest value found among the children and subscribes to each child's OnValidated
 * event.
 */
using System;
using System.Collections.Generic;
using NORLAFEN.Components.Audio.AudioAssetData;
using NORLAFEN.Components.Utilities.AssetValidation;
using UnityEngine;

namespace NORLAFEN.Components.Audio
{
	/// <summary>
	/// An easy way to run select AudioAsset in tandem.
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "New " + MenuName, menuName = "NORLAFEN Tools/" + AudioConstants.AudioMenuPath + "Create " + MenuName, order = 5550)]
	public class AudioCompositionAsset : AudioContainerAsset
	{
		#region Constants

		private const string MenuName = "AudioCompositionAsset";

		#endregion Constants

		public static AudioCompositionAsset CreateAudioCompositionAsset(List<AudioAsset> audioAssets)
		{
			var instance = ScriptableObject.CreateInstance<AudioCompositionAsset>();
			var audioAssetEntries = new List<AudioAssetEntry>();

			// Entries are created in list order, each with a null second argument.
			for(int i = 0; i < audioAssets.Count; i++)
			{
				audioAssetEntries.Add(new AudioAssetEntry(audioAssets[i], null));
			}

			instance.AudioAssetEntries = audioAssetEntries;
			instance.OnValidate();
			return instance;
		}

		public override bool IsSupportedWillBleedAudio																	{ get { return false; } }

		public override void OnChanged()
		{
			base.OnChanged();

			if (AudioAssetEntries != null)
			{
				// The totals restart at zero on each call, so they stay 0 when no entry holds an
				// asset.
				_durationOriginal = 0;
				_durationPitched = 0;
				_durationEnvelope = 0;
				_duration = 0;
				_settingsLoopPoint = 0;

				for (int i = 0; i < AudioAssetEntries.Count; i++)
				{
					if (AudioAssetEntries[i] == null || AudioAssetEntries[i].AudioAsset == null) { continue; }

					_durationOriginal = Mathf.Max(_durationOriginal, AudioAssetEntries[i].AudioAsset.DurationOriginal);
					_durationPitched = Mathf.Max(_durationPitched, AudioAssetEntries[i].AudioAsset.DurationPitched);
					_durationEnvelope = Mathf.Max(_durationEnvelope, AudioAssetEntries[i].AudioAsset.DurationEnvelope);
					_duration = Mathf.Max(_duration, AudioAssetEntries[i].AudioAsset.Duration);
					// Each value is a maximum over the children; for example, loop points of 2 s
					// and 5 s give 5 s. The listener is then removed before being added, so
					// repeated OnChanged calls leave one subscription per child.
					_settingsLoopPoint = Mathf.Max(_settingsLoopPoint, AudioAssetEntries[i].AudioAsset.SettingsLoopPoint);

					((IAsset)AudioAssetEntries[i].AudioAsset).OnValidated.RemoveListener(ChildAudioAsset_OnValidated);
					((IAsset)AudioAssetEntries[i].AudioAsset).OnValidated.AddListener(ChildAudioAsset_OnValidated);
				}
			}
		}
	}
}
