/*
 * Holds tempo, bar count and time signature for an audio asset, and works out a loop point in
 * seconds from them. OnChanged clamps the inputs and lets the nested TimeSignature clamp itself.
 * It then recomputes the loop point, unless the override flag keeps a hand-set value. Reset
 * restores the defaults, and SoftReset simply performs the same Reset.
 */
using System;
using NORLAFEN.Components.Base.Interfaces;
using UnityEngine;

namespace NORLAFEN.Components.Audio.AudioAssetData
{
	[Serializable]
	/// <summary>
	/// Container to purposefully info about tempo, time signature, and length.
	/// 
	/// alternate names and what they mean:
	///     1) musicMeta == music "meta" data; helpful info about the music itself, not the sounds
	///     2) audioAssetMeta == audio asset "meta" data; helpful info about the container holding the audio 
	/// </summary>
	public class MusicMeta : IChangeable
	{
		#region Constants
		private const float SecondsPerMinute = 60f;
		/// <summary>
		/// This is the quarter-note reference. Dividing it by the time signature's Lower gives how
		/// many quarter-note lengths one beat lasts; for example, 4/8 gives 0.5.
		/// </summary>
		private const float BeatsPerSubdivisionTop = 4f;
		#endregion Constants

		[SerializeField]
		bool _isEnabled;
		[SerializeField]
		bool _metaLoopPointIsOverridable;
		[SerializeField]
		[Tooltip("The end of the length of the content/configuration. This subcalculation is NOT used directly.")]
		private float _metaLoopPoint;
		[SerializeField]
		[Tooltip("The tempo in Beats-Per-Minute. This subcalculation is NOT used directly.")]
		private float _bpm = 120f;
		[SerializeField]
		[Tooltip("The length, measured in Bars. This subcalculation is NOT used directly.")]
		private int _bars = 4;
		[SerializeField]
		[Tooltip("The tempo in beats per bar. This subcalculation is NOT used directly.")]
		private TimeSignature _timeSignature = new TimeSignature();

		public MusicMeta()
		{
			Reset();
		}

		public void Reset()
		{
			_isEnabled = false;
			_metaLoopPointIsOverridable = false;
			_bpm = 120f;
			_bars = 4;
			_timeSignature.Reset();
		}

		public void SoftReset()
		{
			Reset();
		}

		public void OnChanged()
		{
			_bpm = Mathf.Clamp(_bpm, 1f, 200f);
			_bars = Mathf.Clamp(_bars, 1, 8);

			// The signature is clamped to 1..8 before the math below, so Lower cannot be zero, and
			// BPM is already at least 1.
			_timeSignature.OnChanged();

			if (!_metaLoopPointIsOverridable)
			{
				float secondsPerBeat = SecondsPerMinute / this.BPM;
				float lowerRatio = BeatsPerSubdivisionTop / this.TimeSignature.Lower;
				float upper = this.TimeSignature.Upper;
				float bars = this.Bars;
				// With the defaults of 120 BPM, 4/4 and 4 bars: 0.5 s × 4 × 1 × 4 = 8 s. At 120
				// BPM in 6/8 with 2 bars: 0.5 × 6 × 0.5 × 2 = 3 s.
				_metaLoopPoint = secondsPerBeat * upper * lowerRatio * bars;
			}

			_metaLoopPoint = Mathf.Max(_metaLoopPoint, 0f);
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { _isEnabled = value; }
		}

		public float BPM
		{
			get { return _bpm; }
			protected set { _bpm = value; }
		}

		public int Bars
		{
			get { return _bars; }
			protected set { _bars = value; }
		}

		public TimeSignature TimeSignature
		{
			get { return _timeSignature; }
			protected set { _timeSignature = value; }
		}

		public float MetaLoopPoint
		{
			get { return _metaLoopPoint; }
		}
	}
}
