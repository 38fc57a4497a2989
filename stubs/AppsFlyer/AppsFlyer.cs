// Stand-in for the AppsFlyer SDK for Unity: a tracking service this machine does not reach. It prints each rich event
// it is given (its name and values) to the game's log.
using System.Collections.Generic;
using System.Linq;

public class AppsFlyer
{
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		UnityEngine.Debug.Log($"AppsFlyer: {eventName} {{{string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value))}}}");
	}
}
