/*
 * Builds a container asset whose timing values are sums over its child audio assets.
 * CreateAudioTrackAsset wraps each given AudioAsset in an AudioAssetEntry, stores the list and
 * runs OnValidate. OnChanged totals each child's durations and loop points into the inherited
 * fields. It also subscribes to each child's OnValidated event, so later edits to a child reach
 * ChildAudioAsset_OnValidated.
 */
using NORLAFEN.Components.Audio.AudioAssetData;
using NORLAFEN.Components.Utilities;
using NORLAFEN.Components.Utilities.AssetValidation;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Components.Audio
{
    [Serializable, CreateAssetMenu(fileName = "New AudioTrackAsset", menuName = "NORLAFEN Tools/Audio/Create AudioTrackAsset", order = Base.UnityMenuItemConstants.MenuItemOrder_Audio)]
    public class AudioTrackAsset : AudioContainerAsset
    {
        private const string MenuName = "AudioTrackAsset";

        /// <summary>
        /// Entries keep the order of the input list. OnValidate runs only after the whole list is
        /// assigned, so it sees every entry.
        /// </summary>
        public static AudioTrackAsset CreateAudioTrackAsset(List<AudioAsset> audioAssets)
        {
            AudioTrackAsset audioTrackAsset = CreateInstance<AudioTrackAsset>();
            List<AudioAssetEntry> audioAssetEntries = new List<AudioAssetEntry>();
            foreach (AudioAsset audioAsset in audioAssets)
            {
                audioAssetEntries.Add(new AudioAssetEntry(audioAsset));
            }
            audioTrackAsset.AudioAssetEntries = audioAssetEntries;
            audioTrackAsset.OnValidate();

            return audioTrackAsset;
        }

        #region AudioAssetContainer

        public override void OnChanged()
        {
            base.OnChanged();

            if (AudioAssetEntries != null)
            {
                // All totals restart at zero, so repeated calls don't accumulate. Example:
                // children with durations 1.5 and 2 give a _duration of 3.5.
                _durationOriginal = 0f;
                _durationPitched = 0f;
                _durationEnvelope = 0f;
                _duration = 0f;
                _settingsLoopPoint = 0f;
                _metaLoopPoint = 0f;
                for (var i = 0; i < AudioAssetEntries.Count; i++)
                {
                    // Null entries and entries without an asset add nothing and get no listener.
                    // For the rest, the listener is removed before it is added, which keeps one
                    // subscription per child however often OnChanged runs.
                    if ((AudioAssetEntries[i] != null) && (AudioAssetEntries[i].AudioAsset != null))
                    {
                        _durationOriginal += AudioAssetEntries[i].AudioAsset.DurationOriginal;
                        _durationPitched += AudioAssetEntries[i].AudioAsset.DurationPitched;
                        _durationEnvelope += AudioAssetEntries[i].AudioAsset.DurationEnvelope;
                        _duration += AudioAssetEntries[i].AudioAsset.Duration;
                        _settingsLoopPoint += AudioAssetEntries[i].AudioAsset.SettingsLoopPoint;
                        _metaLoopPoint += AudioAssetEntries[i].AudioAsset.MetaLoopPoint;

                        ((IAsset)AudioAssetEntries[i].AudioAsset).OnValidated.RemoveListener(ChildAudioAsset_OnValidated);
                        ((IAsset)AudioAssetEntries[i].AudioAsset).OnValidated.AddListener(ChildAudioAsset_OnValidated);
                    }
                }
            }
        }

        public override string ToString()
        {
            ToStringObject toStringObject = new ToStringObject(this);
            // Only the asset name goes into the string.
            toStringObject.AddMember("Name", name);

            return toStringObject.ToString();
        }

        #endregion
    }
}
