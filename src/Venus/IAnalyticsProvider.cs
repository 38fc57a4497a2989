using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Venus
{
	/// <summary>
	/// Indirection layer for accessing the analytics.
	/// </summary>
	public interface IAnalyticsProvider
	{
		/// <summary>
		/// Sets the event name prefix. This will be prepended to all fired events. Default value is "".
		/// </summary>
		/// <param name="prefix">Prefix.</param>
		void SetEventNamePrefix(string prefix);

		/// <summary>
		/// Posts an event.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="eventData">Event data.</param>
		void PostEvent(string name, IDictionary<string, object> eventData);
	}
}
