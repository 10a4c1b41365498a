using UnityEngine;

/// <summary>
/// Analytics: each event is written as one log line.
/// </summary>
public static class FlurryController
{
	public static void LogEvent(string eventName)
	{
		Debug.Log("Flurry: " + eventName);
	}

	public static void LogEvent(string eventName, string paramName, string paramValue)
	{
		Debug.Log("Flurry: " + eventName + " {" + paramName + ": " + paramValue + "}");
	}
}
