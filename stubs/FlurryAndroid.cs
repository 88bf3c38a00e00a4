// Stand-in for the FlurryAndroid plug-in (an analytics service, not rebuilt): events are printed.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool enableLogging, bool captureUncaughtExceptions)
	{
		Engine.Print("analytics: session started");
	}

	public static void logEvent(string name, Dictionary<string, string> data, bool timed)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in data)
			pairs.Add(pair.Key + "=" + pair.Value);
		Engine.Print("analytics: " + name + " " + string.Join("; ", pairs));
	}
}
