using UnityEngine;

namespace NORLAFEN.Components.Utilities.Attributes
{
	/// <summary>
	/// Draws a section title above a field in the inspector.
	/// </summary>
	public class SectionHeaderAttribute : PropertyAttribute
	{
		public SectionHeaderAttribute(string header)
		{
			Header = header;
		}

		public string Header { get; private set; }
	}
}
