using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the start makes it, with the example's builders, a save folder of its
/// own and its log kept. Each run begins as a new process would: every static of the game and
/// the stand-ins is set back to its initial value.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly List<string> Log = new List<string>();
	readonly string m_Data = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));

	public GameRun()
	{
		Host.Reset();
		ResetStatics();
		Host.DataPath = m_Data;
		Host.StreamingAssetsPath = Path.GetFullPath(Path.Combine(Root(), "..", "StreamingAssets"));
		Host.LogSink = Log.Add;
		Scenes.Register();
	}

	static string Root([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

	static List<(FieldInfo field, object value, object[] items)> s_Initial;

	/// <summary>Puts every static of the game and the stand-ins back to the value it had before the
	/// first run; collections get their first entries back.</summary>
	static void ResetStatics()
	{
		s_Initial ??= new[] { typeof(Host).Assembly, typeof(BasePopUp).Assembly, typeof(Scenes).Assembly }
			.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral)
			.Select(f => (f, f.GetValue(null), f.GetValue(null) is ICollection c && !(c is Array) ? c.Cast<object>().ToArray() : null)).ToList();
		foreach (var (field, value, items) in s_Initial)
		{
			if (items != null && value is IDictionary d)
			{
				d.Clear();
				foreach (DictionaryEntry e in items) d[e.Key] = e.Value;
			}
			else if (items != null && value is IList l)
			{
				l.Clear();
				foreach (var i in items) l.Add(i);
			}
			if (!field.IsInitOnly) field.SetValue(null, value);
		}
	}

	/// <summary>A saved value, as an earlier game would have left it.</summary>
	public GameRun Saved(string key, object value)
	{
		if (value is int i) PlayerPrefs.SetInt(key, i);
		else PlayerPrefs.SetString(key, value.ToString());
		PlayerPrefs.Save();
		return this;
	}

	/// <summary>A saved game with both names set and the map open up to that level.</summary>
	public GameRun SavedGame(int mapLevel = 1) => Saved("BoyName", "Tom").Saved("GirlName", "Ann").Saved("UnlockMapLevel", mapLevel);

	public void Start(string scene) => Host.Start(scene);
	public void Wait(float seconds) => Host.Run(seconds);
	public void Click(string path) => Assert.True(Host.Click(path), "click " + path + ": " + Log.LastOrDefault());
	public void Drag(string path, string target, float hold = 0.5f) => Assert.True(Host.Drag(path, target, hold), "drag " + path + ": " + Log.LastOrDefault());
	public bool Active(string path) => Host.Find(path) != null;
	public T Find<T>(string path) where T : Component => Host.Find(path)?.GetComponent<T>();
	public bool Logged(string line) => Log.Contains(line);
	public int Count(string line) => Log.Count(l => l == line);

	/// <summary>Runs until that line is logged, for at most the given seconds.</summary>
	public void WaitFor(string line, float seconds = 20)
	{
		for (int i = 0; i < seconds * 60 && !Log.Contains(line); i++) Host.Step();
		Assert.Contains(line, Log);
	}

	public void Dispose()
	{
		var exceptions = Log.Where(l => l.StartsWith("exception:")).ToList();
		Host.Reset();
		try { Directory.Delete(m_Data, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		Assert.Empty(exceptions);
	}
}
