// Stand-in for the AppsFlyer SDK for Unity: a tracking service this machine does not reach. It keeps the rich events it
// is given, in order, for the host to read, and prints each (its name and values) to the game's log.
using System.Collections.Generic;
using System.Linq;

public class AppsFlyer
{
	/// <summary>Host side (not AppsFlyer API): the events sent, by name with their values.</summary>
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
		UnityEngine.Debug.Log($"AppsFlyer: {eventName} {{{string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value))}}}");
	}
}
