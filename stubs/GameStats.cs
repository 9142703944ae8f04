// Stands in for the analytics service: each event, with its parameters, is printed to the log
// instead of being sent.
using System.Collections.Generic;
using UnityEngine;

public static class GameStats
{
	public static void OnStartGame()
	{
		Debug.Log("GameStats: session started");
	}

	public static void Log(string eventName, bool timed)
	{
		Debug.Log("GameStats: " + eventName + (timed ? " (timed)" : string.Empty));
	}

	public static void Log(string eventName, Dictionary<string, string> parameters)
	{
		Log(eventName, parameters, false);
	}

	public static void Log(string eventName, Dictionary<string, string> parameters, bool timed)
	{
		Debug.Log("GameStats: " + eventName + (timed ? " (timed)" : string.Empty) + " " + Format(parameters));
	}

	public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("GameStats: " + eventName + " ended " + Format(parameters));
	}

	static string Format(Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> pair in parameters)
			{
				pairs.Add(pair.Key + "=" + pair.Value);
			}
		}
		return "{" + string.Join(", ", pairs) + "}";
	}
}
