// Stand-in for the analytics SDK behind FlurryManager: prints each event with its parameters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAnalytics
{
	static void Print(string what, string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("[analytics] " + what + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}

	/// <summary>
	/// Here timed only labels the line; the real SDK also measures the event's duration.
	/// </summary>
	public static void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
	{
		Print(timed ? "timed " : "", eventName, parameters);
	}

	public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		Print("end ", eventName, parameters);
	}
}
