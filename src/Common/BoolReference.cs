/*
 * A bool that is read from and written to a BoolVariable when one is assigned, and to a local
 * constant otherwise.
 */
using UnityEngine;

namespace NORLAFEN.Common
{
	[System.Serializable]
	public struct BoolReference
	{
		[SerializeField] private bool _constant;
		[SerializeField] private BoolVariable _variable;
		
		public bool Value
		{
			get { return _variable == null ? _constant : _variable.Value; }
			set
			{
				if (_variable == null)
				{
					_constant = value;
				} 
				else
				{
					_variable.Value = value;
				}
			}
		}
	}
}
