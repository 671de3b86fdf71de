// Stand-in for the Messenger event add-on: named events with Action listeners.
using System;
using System.Collections.Generic;

public static class Messenger
{
	static readonly Dictionary<string, List<Action>> s_Listeners = new Dictionary<string, List<Action>>();

	public static void AddListener(string name, Action handler)
	{
		List<Action> list;
		if (!s_Listeners.TryGetValue(name, out list)) s_Listeners[name] = list = new List<Action>();
		list.Add(handler);
	}

	public static void RemoveListener(string name, Action handler)
	{
		List<Action> list;
		if (s_Listeners.TryGetValue(name, out list)) list.Remove(handler);
	}

	public static void Broadcast(string name)
	{
		List<Action> list;
		if (!s_Listeners.TryGetValue(name, out list)) return;
		foreach (Action h in list.ToArray())
			if (list.Contains(h)) h();
	}
}
