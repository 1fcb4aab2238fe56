// Stand-in for the Flurry analytics plugin: each session and event call prints what it logs.
using System.Collections.Generic;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool locationEnabled, bool logsEnabled)
	{
		UnityEngine.Debug.Log("Flurry: session started");
	}

	public static void onEndSession()
	{
		UnityEngine.Debug.Log("Flurry: session ended");
	}

	public static void logEvent(string eventName, bool timed)
	{
		UnityEngine.Debug.Log("Flurry: event " + eventName + (timed ? " (timed)" : string.Empty));
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool timed)
	{
		// The timed flag is ignored here, so this overload never prints "(timed)", unlike the
		// other one.
		UnityEngine.Debug.Log("Flurry: event " + eventName + " " + string.Join(", ", parameters));
	}

	public static void endTimedEvent(string eventName)
	{
		UnityEngine.Debug.Log("Flurry: event ended " + eventName);
	}
}
