/*
 * Holds a time signature whose upper and lower values OnChanged clamps to 1..8. Initialize records
 * the given pair as the defaults that Reset and SoftReset later restore.
 */
using System;
using NORLAFEN.Components.Base.Interfaces;
using UnityEngine;

namespace NORLAFEN.Components.Audio.AudioAssetData
{
	[Serializable]
	public class TimeSignature : IChangeable
	{
		private int _lowerDefault;
		private int _upperDefault;

		[SerializeField]
		public int Upper = -1;
		[SerializeField]
		public int Lower = -1;

		public TimeSignature()
		{
			// The parameters are (lower, upper), and both are 4 here.
			Initialize(4, 4);
		}
		public TimeSignature(int lower, int upper)
		{
			Initialize(lower, upper);
		}

		public void Initialize(int lower, int upper)
		{
			_lowerDefault = Lower = lower;
			_upperDefault = Upper = upper;
		}

		public void Reset()
		{
			Initialize(_lowerDefault, _upperDefault);
		}

		public void SoftReset()
		{
			Reset();
		}

		public void OnChanged()
		{
			Lower = Mathf.Clamp(Lower, 1,8);
			Upper = Mathf.Clamp(Upper, 1,8);
		}
	}
}
