using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the game's analytics events to the analytics SDK. Parameters come as '#'-separated key and
/// value pairs, e.g. "Params#Shop" or "Stars#...#SpeedTaps#...".
/// </summary>
public class FlurryManager : MonoBehaviour
{
	static Dictionary<string, string> parseParams(string pairs)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		string[] parts = pairs.Split('#');
		for(int i = 0; i + 1 < parts.Length; i += 2)
			result[parts[i]] = parts[i+1];
		return result;
	}
	
	public void LogFlurryEventWithParams(string flurryEvent, string flurryParams)
	{
		FlurryAnalytics.LogEvent(flurryEvent, parseParams(flurryParams), false);
	}
	
	public void LogFlurryTimedEventWithParams(string flurryEvent, string flurryParams)
	{
		FlurryAnalytics.LogEvent(flurryEvent, parseParams(flurryParams), true);
	}
	
	public void EndTimeEventWithParams(string flurryEvent, string flurryParams)
	{
		FlurryAnalytics.EndTimedEvent(flurryEvent, parseParams(flurryParams));
	}
}
