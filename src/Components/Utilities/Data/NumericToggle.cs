using System;
using UnityEngine;

namespace NORLAFEN.Components.Utilities.Data
{
	/// <summary>
	/// A number that is used only when it is enabled. The label names what the disabled state means, e.g. "(Default)".
	/// </summary>
	[Serializable]
	public abstract class NumericToggle<T>
	{
		[SerializeField]
		private T _value;

		[SerializeField]
		private bool _isEnabled;

		[SerializeField]
		private string _label;

		protected NumericToggle(T value, bool isEnabled, string label)
		{
			_value = value;
			_isEnabled = isEnabled;
			_label = label;
		}

		public T Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { _isEnabled = value; }
		}

		/// <summary>
		/// Called after the value was changed from outside (OnValidate); the inspector redraws from the fields.
		/// </summary>
		public virtual void OnChanged()
		{
		}

		public override string ToString()
		{
			return _isEnabled ? _value.ToString() : _label;
		}
	}

	[Serializable]
	public class NumericIntToggle : NumericToggle<int>
	{
		public NumericIntToggle(int value, bool isEnabled, string label) : base(value, isEnabled, label)
		{
		}
	}

	[Serializable]
	public class NumericFloatToggle : NumericToggle<float>
	{
		public NumericFloatToggle(float value, bool isEnabled, string label) : base(value, isEnabled, label)
		{
		}
	}
}
