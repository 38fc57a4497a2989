using System;

namespace NORLAFEN.Components.Utilities.Exceptions
{
	/// <summary>
	/// Thrown from the default case of a switch that covers every value it expects.
	/// </summary>
	public class SwitchDefaultException : Exception
	{
		public SwitchDefaultException(object value)
			: base(string.Format("Unhandled switch value '{0}' of {1}.", value, value == null ? "null" : value.GetType().Name))
		{
		}

		public static void Throw(object value)
		{
			throw new SwitchDefaultException(value);
		}
	}
}
