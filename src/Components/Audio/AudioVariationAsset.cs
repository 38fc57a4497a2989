/*
 * Describes a set of alternative audio assets and the VariationType rule for choosing among them
 * at play time. CreateAudioVariationAsset wraps the given assets in entries, sets the type and
 * runs OnValidate. OnChanged derives the container's durations and loop points as averages over
 * the children and subscribes to each child's OnValidated event. SoftReset returns the type to its
 * default before the base reset runs.
 */
using NORLAFEN.Components.Audio.AudioAssetData;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.AssetValidation;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Components.Audio
{
    [Serializable, CreateAssetMenu(fileName = "New AudioVariationAsset", menuName = "NORLAFEN Tools/Audio/Create AudioVariationAsset", order = Base.UnityMenuItemConstants.MenuItemOrder_Audio)]
    public class AudioVariationAsset : AudioContainerAsset
    {
        private const string MenuName = "AudioVariationAsset";
        private const int PreviewAudioSourceIndex = 0;

        //----------------------------------------------

        public static AudioVariationAsset CreateAudioVariationAsset(List<AudioAsset> audioAssets, VariationType variationType)
        {
            // Entries follow the order of the input list. The type is set before OnValidate, so
            // validation sees the final configuration.
            AudioVariationAsset audioVariationAsset = CreateInstance<AudioVariationAsset>();
            List<AudioAssetEntry> audioAssetEntries = new List<AudioAssetEntry>();
            for (int i = 0; i < audioAssets.Count; i++)
            {
                audioAssetEntries.Add(new AudioAssetEntry(audioAssets[i]));
            }
            audioVariationAsset.AudioAssetEntries = audioAssetEntries;
            audioVariationAsset.VariationType = variationType;
            audioVariationAsset.OnValidate();

            return audioVariationAsset;
        }

        #region Behavior

        [Header("Behavior"), SerializeField]
        private VariationType _variationType = VariationType.ChooseAnyWithoutRepeatPrevious;
        public VariationType VariationType
        {
            get { return _variationType; }
            // From code, only the factory and SoftReset change the type; the inspector writes the
            // serialized field directly.
            private set { _variationType = value; }
        }

        public bool IsVariationTypeRandom()
        {
            // Only the two sequential types report false; any other value counts as random.
            // AudioVariation uses this to decide whether the first play after a reset picks a
            // child or starts at index 0.
            switch (_variationType)
            {
                case VariationType.ChooseNext:
                case VariationType.ChooseNextWrap: return false;
                default: return true;
            }
        }

        #endregion Behavior

        //----------------------------------------------

        #region AudioAssetContainer

        public override void OnChanged()
        {
            base.OnChanged();

            if (AudioAssetEntries != null)
            {
                // Sums are kept in locals and written to the fields only after division, so the
                // fields hold averages rather than totals.
                float durationOriginal = 0f;
                float durationPitched = 0f;
                float durationEnvelope = 0f;
                float duration = 0f;
                float settingsLoopPoint = 0f;
                float metaLoopPoint = 0f;
                float loopPoint = 0f;
                float count = 0f;
                foreach (AudioAssetEntry audioAssetEntry in AudioAssetEntries)
                {
                    // Null entries and entries without an asset are left out of both the sums and
                    // the count. Each counted child gets one OnValidated listener, because
                    // removing before adding prevents duplicates across repeated calls.
                    if ((audioAssetEntry != null) && (audioAssetEntry.AudioAsset != null))
                    {
                        count++;
                        durationOriginal += audioAssetEntry.AudioAsset.DurationOriginal;
                        durationPitched += audioAssetEntry.AudioAsset.DurationPitched;
                        durationEnvelope += audioAssetEntry.AudioAsset.DurationEnvelope;
                        duration += audioAssetEntry.AudioAsset.Duration;
                        settingsLoopPoint += audioAssetEntry.AudioAsset.SettingsLoopPoint;
                        metaLoopPoint += audioAssetEntry.AudioAsset.MetaLoopPoint;
                        loopPoint += audioAssetEntry.AudioAsset.LoopPoint;

                        ((IAsset)audioAssetEntry.AudioAsset).OnValidated.RemoveListener(ChildAudioAsset_OnValidated);
                        ((IAsset)audioAssetEntry.AudioAsset).OnValidated.AddListener(ChildAudioAsset_OnValidated);
                    }
                }

                // A floor of 1 keeps an empty or all-null list from dividing by zero, and every
                // field then becomes 0. Example: children with durations 2 and 4 give a count of 2
                // and a _duration of 3.
                count = Mathf.Max(count, 1f);
                _durationOriginal = durationOriginal / count;
                _durationPitched = durationPitched / count;
                _durationEnvelope = durationEnvelope / count;
                _duration = duration / count;
                _settingsLoopPoint = settingsLoopPoint / count;
                _metaLoopPoint = metaLoopPoint / count;
                _loopPoint = loopPoint / count;
            }
        }

        public override void SoftReset()
        {
            // The type is restored before base.SoftReset runs.
            VariationType = VariationType.ChooseAnyWithoutRepeatPrevious;
            base.SoftReset();
        }

        #endregion AudioAssetContainer
    }
}
