/*
 * A float read from a FloatVariable when one is assigned and from a local constant otherwise. It
 * converts implicitly to float, so it can be used wherever a float is expected.
 */
using UnityEngine;

namespace NORLAFEN.Common
{
	[System.Serializable]
	public struct FloatReference
	{
		public float Constant;
		public FloatVariable Variable;
		
		public float Value
		{
			get { return Variable == null ? Constant : Variable.Value; }
			set
			{
				if (Variable == null)
				{
					Constant = value;
				} 
				else
				{
					Variable.Value = value;
				}
			}
		}
		
		public static implicit operator float(FloatReference i)
		{
			return i.Value;
		}
	}
}
