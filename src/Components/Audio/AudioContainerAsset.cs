using System.Collections.Generic;
using NORLAFEN.Components.Audio.AudioAssetData;
using NORLAFEN.Components.Utilities.AssetValidation;
using NORLAFEN.Components.Utilities.Data;
using UnityEngine;
using UnityEngine.Assertions;

namespace NORLAFEN.Components.Audio
{
    /// <summary>
    ///     An asset that is used to describe audio playing from multiple AudioAssets.  So when you play this, multiple songs
    ///     play at once.
    /// </summary>
    public abstract class AudioContainerAsset : AudioAsset
    {
        /// <summary>
        ///     To be filled by child classes.
        ///     PreCondition: Child assets are not null.
        ///     PreCondition: Child assets are not the same Type.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private List<AudioAssetEntry> _audioAssetEntries;

        /// <summary>
        /// This flag is only true while the AreAudioAssetEntriesChanged setter is running; see the
        /// setter.
        /// </summary>
        private bool _areAudioAssetEntriesChanged;

        /// <summary>
        ///     Number of times to play the children.
        /// </summary>
        [Header("Timing")]
        [SerializeField]
        private NumericIntToggle _loop = new NumericIntToggle(-1, false, "(Infinite)");

        // ReSharper disable once EmptyConstructor
        /// <summary>
        ///     Base constructor for AudioContainerAsset.
        /// </summary>
        protected AudioContainerAsset() { }

        public List<AudioAssetEntry> AudioAssetEntries
        {
            get => _audioAssetEntries;
            protected set => _audioAssetEntries = value;
        }

        /// <summary>
        ///     Number of times to play all of the subsongs.  Disabled = 1. Enabled default is -1 (Infinite).
        /// </summary>
        public NumericIntToggle Loop
        {
            get => _loop;
            private set => _loop = value;
        }

        /// <summary>
        ///     Flags that this asset should REFRESH next OnValidate.
        ///     OnValidate will reset this flag.
        /// </summary>
        public bool AreAudioAssetEntriesChanged
        {
            get => _areAudioAssetEntriesChanged;
            set
            {
                // The flag stays true only during the OnValidate call below, so IsGUIChanged sees
                // it as a change. It is cleared again before the setter returns, so reads from
                // outside always get false.
                _areAudioAssetEntriesChanged = value;

                // Skipped while an OnChanged pass is already running, which prevents validation
                // from re-entering itself.
                if (_areAudioAssetEntriesChanged && IsOnChanging == false)
                {
                    OnValidate();
                }

                _areAudioAssetEntriesChanged = false;
            }
        }
        /// <summary>
        /// A container can never be interrupted by other audio.
        /// </summary>
        public override bool IsInterruptible => false;

        /// <summary>
        /// Edits to the entry list count as a GUI change even when no Inspector field changed.
        /// </summary>
        protected override bool IsGUIChanged => base.IsGUIChanged || AreAudioAssetEntriesChanged;

        /// <summary>
        ///     Number of AudioSources required for an AudioPlayable to function on an AudioLocation.
        /// </summary>
        public override int AudioSourceCountRequired
        {
            get
            {
                // The sum of the children's requirements. Nested containers add up recursively.
                // For example, children needing 1 and 2 sources give 3.
                var audioSourceCountRequired = 0;
                for (var i = 0; i < AudioAssetEntries.Count; i++)
                {
                    audioSourceCountRequired += AudioAssetEntries[i].AudioAsset.AudioSourceCountRequired;
                }

                return audioSourceCountRequired;
            }
        }

        /// <summary>
        ///     Invoked when the asset has changed during an OnValidate call.  Children need to have NOTHING to do with anything outside of their
        ///     object instances.
        ///     NotAllowed: Setting data to things that have nothing to do with their children
        ///     NotAllowed: Searching external data outside their children NORLAFEN.Enums to fill data
        ///     NotAllowed: Editing data outside of their children NORLAFEN.Enums
        ///     Allowed: Changing data based on children data, which is always initialized prior to the AssetValidation call
        /// </summary>
        public override void OnChanged()
        {
            base.OnChanged();

            // Keeps the loop count in the range -1 (infinite) to 10. For example, 25 becomes 10.
            Loop.Value = Mathf.Clamp(Loop.Value, -1, 10);

            // Counts the children whose asset has MusicMeta enabled; null entries and entries
            // without an asset are not counted.
            var musicMetaIsEnabledCount = 0;
            // Calculate the global "Summary"

            if (AudioAssetEntries != null)
            {
                for (var i = 0; i < AudioAssetEntries.Count; i++)
                {
                    if (AudioAssetEntries[i] != null && AudioAssetEntries[i].AudioAsset != null && AudioAssetEntries[i].AudioAsset.MusicMeta.IsEnabled)
                    {
                        musicMetaIsEnabledCount++;
                    }
                }
            }

            UpdateLoopPointSummary(musicMetaIsEnabledCount);
        }

        /// <summary>
        ///     Reset all Settings to Factory Defaults, without changing name.
        /// </summary>
        public override void SoftReset()
        {
            base.SoftReset();

            _loop = new NumericIntToggle(-1, false, "(Infinite)");
        }

        /// <summary>
        ///     Call the function to update its Summary.  Indicate any Issues to the game developer.
        ///     PreCondition: Can't use this_AudioAssetMultiData because it is null in the constructor. *this_AudioAssetMultiData = this;
        /// </summary>
        /// <param name="musicMetaIsEnabledCount">
        ///     Number of AudioAssetData entries that have Meta.IsEnabled as true.
        /// </param>
        private void UpdateLoopPointSummary(int musicMetaIsEnabledCount)
        {
            string warningMarker = string.Empty;
            string lazyFailReason = "use Meta";
            int maxMusicCnt = 0;
            if (AudioAssetEntries != null)
            {
                //the len of the  multiData
                maxMusicCnt = AudioAssetEntries.Count;
            }

            // A warning is shown only for a mix; having all or none of the children use Meta is
            // fine.
            if (musicMetaIsEnabledCount > 0 &&
                musicMetaIsEnabledCount != maxMusicCnt)
            {
                warningMarker = "Warning: ";
            }

            // For example, 2 of 3 entries gives "Warning: 2 of 3 use Meta." and 3 of 3 gives "3 of
            // 3 use Meta."
            Summary = string.Format("{0}{1} of {2} {3}.", warningMarker, musicMetaIsEnabledCount, maxMusicCnt, lazyFailReason, "SubAssets");
        }

        /// <summary>
        ///     Callback for OnValidate on a child.
        /// </summary>
        /// <param name="asset">Child asset?</param>
        /// <remarks>Need to deregister on AssetEventEntries.Clear()</remarks>
        protected void ChildAudioAsset_OnValidated(IAsset asset)
        {
            // Ignored while this asset is already inside OnChanged, so a child's validation cannot
            // re-enter the parent.
            if (IsOnChanging == false)
            {
                if (Application.isPlaying)
                {
                    // In play mode, a child's change always revalidates the parent. In the editor,
                    // it does so only when the Inspector is enabled.
                    OnValidate();
                }
                else if (IsInspectorEnabled)
                {
                    OnValidate();
                }
            }
        }
    }
}
