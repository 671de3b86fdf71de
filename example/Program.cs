using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part for the game's scripts. It registers the scene and prefab
/// builders, loads LaunchPage and reads typed commands, one a line, printing every log line of
/// the stand-ins as it comes.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int data = Array.IndexOf(args, "--data");
		Host.DataPath = data >= 0 && data + 1 < args.Length ? args[data + 1] : ".save";
		Scenes.Register();
		Host.Start("LaunchPage");
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			if (!Execute(line.Trim())) Console.WriteLine("error: unknown command: " + line);
		Host.Stop();
		return 0;
	}

	/// <summary>Runs one typed command; false when it is not one.</summary>
	public static bool Execute(string line)
	{
		var p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0 || p[0].StartsWith("#")) return true;
		switch (p[0])
		{
			case "wait" when p.Length == 2: Host.Run(Seconds(p[1])); return true;
			case "click" when p.Length == 2: Host.Click(p[1]); return true;
			case "drag" when p.Length == 3 || p.Length == 4: Host.Drag(p[1], p[2], p.Length == 4 ? Seconds(p[3]) : 0.5f); return true;
			case "type" when p.Length >= 2: Host.TypeText(p[1], string.Join(" ", p.Skip(2))); return true;
			case "key" when p.Length == 2 && p[1] == "escape": Host.Key(KeyCode.Escape); return true;
			case "show" when p.Length == 1: foreach (var s in Show()) Console.WriteLine(s); return true;
			case "prefs" when p.Length == 1: foreach (var s in PlayerPrefs.Dump()) Console.WriteLine(s); return true;
		}
		return false;
	}

	static float Seconds(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>The active objects that show something: texts, sprites and locks.</summary>
	public static string[] Show() => Host.ActiveObjects().Select(go =>
	{
		var text = go.GetComponent<Text>();
		var image = go.GetComponent<Image>();
		var sprite = go.GetComponent<SpriteRenderer>();
		var icon = go.GetComponent<ToolIconButton>();
		if (icon && icon.lockIcon && icon.lockIcon.activeInHierarchy) return go.name + ": locked";
		if (text && text.text.Trim().Length > 0) return go.name + ": \"" + text.text.Replace("\n", " ") + "\"";
		if (image && image.sprite) return go.name + ": " + Art(image.sprite);
		if (sprite && sprite.sprite && sprite.enabled) return go.name + ": " + Art(sprite.sprite);
		return null;
	}).Where(s => s != null).ToArray();

	static string Art(Sprite sprite) => sprite.name.Replace(Host.StreamingAssetsPath + "/", "");
}
