/*
 * Serializable, inspector-read-only mirror of an AudioAsset's computed durations, loop points and
 * summary. AudioAsset.RefreshAudioAssetInfo pushes every value in through the write-only setters
 * after each OnChanged and whenever Summary is set. The display is therefore only as fresh as the
 * last such call. No getters exist, so code reads these values from AudioAsset itself.
 */
using NORLAFEN.Components.Utilities.Attributes;
using UnityEngine;

namespace NORLAFEN.Components.Audio.AudioAssetData
{
    [System.Serializable]
    public class AudioAssetInfo
    {
        [Tooltip("Sub-calculation. Not used directly" +
                 " It is wav duration.")]
        [InspectorReadOnly]
        [SerializeField]
        private float _durationOriginal = 0.0f;

        [Tooltip("Sub-calculation. Not used directly" +
                 " It is the wav duration * pitch.")]
        [InspectorReadOnly]
        [SerializeField]
        private float _durationPitched = 0.0f;

        [Tooltip("Sub-calculation. Not used directly")]
        [InspectorReadOnly]
        [SerializeField]
        private float _durationEnvelope = 0.0f;

        [Tooltip("Overall calculation" +
                 " OnFinished() is called when this" +
                 " value is reached.")]
        [InspectorReadOnly]
        [SerializeField]
        private float _duration = 0.0f;

        [Tooltip("Sub-calculation. Not used directly" +
                 " It is based on PlaySettings")]
        [InspectorReadOnly]
        [SerializeField]
        protected float _settingsLoopPoint = 0.0f;

        /// <summary>
        /// Zero while music meta is disabled, because AudioAsset.OnChanged resets it in that case.
        /// </summary>
        [Tooltip("Sub-calculation. Not used directly" +
                 " It is base on Music Meta.")]
        [InspectorReadOnly]
        [SerializeField]
        protected float _metaLoopPoint = 0.0f;

        /// <summary>
        /// Mirrors AudioAsset.LoopPoint: the meta loop point when music meta is enabled, otherwise
        /// the settings loop point, clamped to zero or more.
        /// </summary>
        [Tooltip("Overall calculation" +
                 " OnLooped() is called when this" +
                 " value is reached.")]
        [InspectorReadOnly]
        [SerializeField]
        protected float _loopPoint = 0.0f;

        [Tooltip("A 'Warning' here is ok. But proceed with caution")]
        [InspectorReadOnly]
        [SerializeField]
        protected string _summary;

        /// <summary>
        /// These setters are write-only so that AudioAsset can fill fields that stay private and
        /// read-only in the inspector.
        /// </summary>
        public float DurationOriginal
		{
            set { _durationOriginal = value; }
		}

        public float DurationPitched
        {
                       set { _durationPitched = value; }
		}

        public float DurationEnvelope
        {
                       set { _durationEnvelope = value; }
		}

        public float Duration
        {
                       set { _duration = value; }
		}

        public float SettingsLoopPoint
        {
                       set { _settingsLoopPoint = value; }
		}

        public float MetaLoopPoint
        {
                       set { _metaLoopPoint = value; }
		}

        public float LoopPoint
        {
                       set { _loopPoint = value; }
		}

        public string Summary
        {
                       set { _summary = value; }
		}
    }
}
