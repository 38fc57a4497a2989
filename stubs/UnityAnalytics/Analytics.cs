// Stand-in for Unity Analytics (UnityEngine.Analytics): a tracking service this machine does not reach. It keeps the
// custom events it is given, in order, for the host to read, and prints each (its name and data) to the game's log.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		InvalidData
	}

	public static class Analytics
	{
		/// <summary>Host side (not Unity API): the events sent, by name with their data.</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName))
			{
				return AnalyticsResult.InvalidData;
			}
			var data = new Dictionary<string, object>(eventData ?? new Dictionary<string, object>());
			Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
			Debug.Log($"Unity Analytics: {customEventName} {{{string.Join(", ", data.Select(d => d.Key + "=" + d.Value))}}}");
			return AnalyticsResult.Ok;
		}
	}
}
