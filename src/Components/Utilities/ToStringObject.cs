using System.Collections.Generic;

namespace NORLAFEN.Components.Utilities
{
	/// <summary>
	/// Builds the ToString() text of an object: its type name and the members added, as "Type (A=1, B=x)".
	/// </summary>
	public class ToStringObject
	{
		private readonly string _typeName;
		private readonly List<string> _members = new List<string>();

		/// <param name="target">The object described.</param>
		/// <param name="isTypeNameShort">Use the type's name instead of its full name.</param>
		public ToStringObject(object target, bool isTypeNameShort = false)
		{
			_typeName = isTypeNameShort ? target.GetType().Name : target.GetType().FullName;
		}

		public void AddMember(string name, object value)
		{
			_members.Add(name + "=" + (value ?? "null"));
		}

		public override string ToString()
		{
			return _typeName + " (" + string.Join(", ", _members) + ")";
		}
	}
}
