// Stand-in for the Unity engine's services: Time (1/60 s a frame), Input (set by the host),
// Screen, Application, Debug, PlayerPrefs (a plain text file in persistentDataPath), Resources
// (prefabs the host registered), WWW (file:// URLs read from disk) and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public const float deltaTime = 1f / 60f;
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static bool multiTouchEnabled;
		public static Vector3 mousePosition { get; internal set; }
		internal static bool s_Down, s_Held, s_Up;
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		/// <summary>
		/// Only button 0 ever reads as pressed in this stub; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButton(int button) => button == 0 && s_Held;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
		public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);
		internal static void EndFrame() { s_Down = s_Up = false; s_Keys.Clear(); }
		internal static void Clear() { EndFrame(); s_Held = false; mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 x 768 here; Unity gives the real window size.
		/// </summary>
		public static int width { get; } = 1024;
		public static int height { get; } = 768;
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// Always LinuxPlayer in this stub, whatever machine runs it.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string streamingAssetsPath => Host.StreamingAssetsPath;
		public static string persistentDataPath => Path.GetFullPath(Host.DataPath);
		/// <summary>
		/// Only logs the URL; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Host.Log("url: " + url);
		/// <summary>
		/// Logs and sets a flag for the host; Unity's Quit ends the player.
		/// </summary>
		public static void Quit()
		{
			Host.Log("quit");
			Host.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Log("log: " + message);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");

		internal static void Load()
		{
			s_Values.Clear();
			if (!System.IO.File.Exists(File)) return;
			foreach (var line in System.IO.File.ReadAllLines(File))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string v = p[2].Replace("\\t", "\t").Replace("\\n", "\n").Replace("\\\\", "\\");
				s_Values[p[0]] = p[1] == "int" ? int.Parse(v) : (object)v;
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, s_Values.Select(kv => kv.Key + "\t" + Kind(kv.Value) + "\t" +
				Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t")));
		}

		static string Kind(object v) => v is int ? "int" : "string";

		/// <summary>What is saved, a "key = value" line each (the host's prefs command).</summary>
		public static IEnumerable<string> Dump() => s_Values.OrderBy(kv => kv.Key).Select(kv => kv.Key + " = " + kv.Value);

		public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => s_Values[key] = value;
		public static string GetString(string key, string defaultValue = "") => s_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => s_Values[key] = value;
		public static bool HasKey(string key) => s_Values.ContainsKey(key);
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			var go = Host.Prefab(path);
			if (go == null) return null;
			return go as T ?? go.GetComponent<T>();
		}
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
		/// <summary>
		/// Gives at most the one prefab at that exact path; Unity's LoadAll returns every asset in
		/// the folder.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var one = Load<T>(path);
			return one == null ? new T[0] : new[] { one };
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always true here, so loads finish at once; in Unity it stays false until the operation
		/// ends.
		/// </summary>
		public bool isDone => true;
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset;
	}

	/// <summary>Reads file:// URLs from disk at once. A PNG or JPEG gives a texture of its size named
	/// after the path; a missing file sets error and, as in Unity, the texture is 8 x 8.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string m_Path;
		readonly byte[] m_Bytes;
		public string error { get; }
		public bool isDone => true;
		public override bool keepWaiting => false;

		public WWW(string url)
		{
			m_Path = url.StartsWith("file://") ? url.Substring(7) : url;
			try { m_Bytes = System.IO.File.ReadAllBytes(m_Path); }
			catch (Exception) { error = "Couldn't open file " + m_Path; }
		}

		public Texture2D texture => MakeTexture();
		public Texture2D textureNonReadable => MakeTexture();
		public void Dispose() { }

		Texture2D MakeTexture()
		{
			var size = m_Bytes == null ? null : ImageSize(m_Bytes);
			return new Texture2D(size?.w ?? 8, size?.h ?? 8) { name = m_Path };
		}

		static (int w, int h)? ImageSize(byte[] b)
		{
			int Big(int i) => b[i] << 8 | b[i + 1];
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				return (Big(16) << 16 | Big(18), Big(20) << 16 | Big(22));
			if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return null;
			for (int i = 2; i + 9 < b.Length && b[i] == 0xFF; i += 2 + Big(i + 2))
				if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xC3) return (Big(i + 7), Big(i + 5));
			return null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Host.s_PendingScene = sceneName;
		public static Scene GetActiveScene() => new Scene { name = Host.s_ActiveScene };
	}
}

namespace UnityEngine.Scripting
{
	// Only named by a `using` in the game's scripts; a namespace needs a type to exist.
	internal class Preserve { }
}
