// Stand-in for the TBGrowTool analytics plugin: keeps and prints each event, sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class TBGrowTool
{
	public static string AppName;

	public static string Token;

	public static string DistinctID;

	public static List<string> events = new List<string>();

	public static void TrackEvent(string name, Dictionary<string, object> properties)
	{
		List<string> parts = new List<string>();
		if (properties != null)
		{
			foreach (KeyValuePair<string, object> p in properties) parts.Add(p.Key + "=" + p.Value);
		}
		string line = name + " {" + string.Join(", ", parts.ToArray()) + "}";
		events.Add(line);
		Debug.Log("analytics: " + line);
	}
}
