// Stand-in for the Unity engine's player loop, plus the stand-in's own host API (not Unity's):
// the host registers scene and prefab builders, loads scenes, steps frames and delivers input.
// Scene load: every object is built and its fields set before any Awake; then Awake/OnEnable,
// and Start before the first Update. LoadScene and Destroy take effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public static partial class Host
	{
		public static Action<string> LogSink = Console.WriteLine;
		public static void Log(string line) => LogSink?.Invoke(line);
		public static string DataPath = ".save";
		public static string StreamingAssetsPath = FindStreamingAssets();
		public static bool QuitRequested;

		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static List<GameObject> s_Objects = new List<GameObject>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<(MonoBehaviour mb, string method, double due)> s_Invokes = new List<(MonoBehaviour, string, double)>();
		static List<(Object obj, double due)> s_Destroys = new List<(Object, double)>();
		static int s_Asset;
		static bool s_Deferred, s_InEndOfFrame;
		internal static double s_Time;
		internal static string s_ActiveScene = "", s_PendingScene;

		/// <summary>The nearest StreamingAssets folder above the program or the current folder.</summary>
		static string FindStreamingAssets()
		{
			foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "StreamingAssets"))) return Path.Combine(d.FullName, "StreamingAssets");
			return Path.GetFullPath("StreamingAssets");
		}

		public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;
		public static void RegisterPrefab(string path, Func<GameObject> build) => s_PrefabBuilders[path] = build;

		/// <summary>Loads the first scene at once.</summary>
		public static void Start(string scene)
		{
			PlayerPrefs.Load();
			LoadNow(scene);
		}

		/// <summary>Saves what the game saved and ends the run.</summary>
		public static void Stop() => PlayerPrefs.Save();

		/// <summary>Destroys everything, so a new run starts from nothing (the registries stay).</summary>
		public static void Reset()
		{
			foreach (var go in s_Objects.ToArray()) if (go && go.transform.m_Parent == null) DestroyGO(go);
			s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_Prefabs.Clear();
			s_Time = 0; Time.frameCount = 0; s_ActiveScene = ""; s_PendingScene = null; QuitRequested = false;
			Input.Clear();
		}

		// ---- objects and lifecycle

		internal static void Created(GameObject go)
		{
			if (s_Asset > 0) return;
			go.m_Live = true;
			s_Objects.Add(go);
		}

		internal static void Attach(GameObject go, Component c, bool lifecycle)
		{
			c.m_GameObject = go;
			if (c is Transform t) { go.m_Transform = t; go.m_Components.Insert(0, t); return; }
			go.m_Components.Add(c);
			if (lifecycle) InitSerialized(c);
			if (!go.m_Live || !(c is MonoBehaviour mb)) return;
			s_Behaviours.Add(mb);
			if (lifecycle && !s_Deferred && go.activeInHierarchy) Activate(mb);
		}

		/// <summary>Gives a new component's empty serialized fields the values Unity's serializer
		/// gives them: "" for strings, empty arrays and lists, new events and serializable classes.</summary>
		static void InitSerialized(Component c)
		{
			for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
					var ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) || typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract)
						f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft.IsClass && ft.IsSerializable && !ft.IsGenericType && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		static List<GameObject> Subtree(GameObject go)
		{
			var list = new List<GameObject>();
			void Walk(Transform t) { list.Add(t.gameObject); foreach (var c in t.m_Children) Walk(c); }
			Walk(go.transform);
			return list;
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go) => go.m_Components.OfType<MonoBehaviour>().ToArray();

		static void Activate(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		static void ActivateAll(IEnumerable<GameObject> gos)
		{
			foreach (var go in gos.ToArray())
				foreach (var mb in Behaviours(go))
					if (!mb.m_Destroyed && go.activeInHierarchy && (!mb.m_Awoken || mb.m_Enabled)) Activate(mb);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_ActiveSelf == value) return;
			if (!go.m_Live || s_Deferred || go.m_Destroyed) { go.m_ActiveSelf = value; return; }
			bool was = go.activeInHierarchy;
			if (value)
			{
				go.m_ActiveSelf = true;
				if (!was && go.activeInHierarchy) ActivateAll(Subtree(go));
				return;
			}
			var running = was ? Subtree(go).Where(g => g.activeInHierarchy).ToList() : new List<GameObject>();
			go.m_ActiveSelf = false;
			foreach (var g in running)
				foreach (var mb in Behaviours(g))
				{
					StopCoroutines(mb);
					if (mb.m_Awoken && mb.m_Enabled) Call(mb, "OnDisable");
				}
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.m_Enabled == value) return;
			b.m_Enabled = value;
			if (b is MonoBehaviour mb && mb.gameObject.m_Live && !s_Deferred && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
			{
				if (value) Activate(mb);
				else if (mb.m_Awoken) Call(mb, "OnDisable");
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo Method(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return s_Methods[(type, name)] = m;
		}

		/// <summary>Calls a lifecycle method found by name, whatever its access; an IEnumerator runs as a coroutine.</summary>
		static void Call(MonoBehaviour mb, string name)
		{
			var m = Method(mb.GetType(), name);
			if (m == null) return;
			object result = null;
			Guard(() => result = m.Invoke(mb, null), mb.GetType().Name + "." + name);
			if (result is IEnumerator e) StartCoroutine(mb, e);
		}

		internal static void Guard(Action a, string where)
		{
			try { a(); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Log("exception: " + e.GetType().Name + ": " + e.Message + " (in " + where + ")\n" + e.StackTrace);
			}
		}

		// ---- destroy

		internal static void Destroy(Object obj, float t)
		{
			if (obj) s_Destroys.Add((obj, s_Time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			// A destroyed component is only flagged here. No OnDisable or OnDestroy is called, and
			// it stays in its object's component list, though GetComponent skips it. Unity calls
			// OnDisable and OnDestroy on a destroyed MonoBehaviour and removes it.
			if (obj is GameObject go) DestroyGO(go);
			else obj.m_Destroyed = true;
		}

		static void DestroyGO(GameObject go)
		{
			if (go.m_Destroyed) return;
			var all = Subtree(go);
			if (go.m_Live)
			{
				var running = all.Where(g => g.activeInHierarchy).ToList();
				foreach (var g in running)
					foreach (var mb in Behaviours(g))
						if (mb.m_Awoken && mb.m_Enabled) Call(mb, "OnDisable");
				foreach (var g in all)
					foreach (var mb in Behaviours(g))
						if (mb.m_Awoken) Call(mb, "OnDestroy");
			}
			foreach (var g in all)
			{
				g.m_Destroyed = true;
				foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb); }
			}
			go.transform.m_Parent?.m_Children.Remove(go.transform);
		}

		// ---- scenes and prefabs

		internal static void LoadNow(string name)
		{
			s_PendingScene = null;
			if (!s_Scenes.TryGetValue(name, out var build)) { Log("error: scene '" + name + "' is not registered"); return; }
			foreach (var go in s_Objects.ToArray())
				if (go && go.transform.m_Parent == null && !go.m_DontDestroy) DestroyGO(go);
			s_Objects.RemoveAll(g => g.m_Destroyed);
			s_ActiveScene = name;
			Log("scene: " + name);
			int before = s_Objects.Count;
			s_Deferred = true;
			try { build(); }
			finally { s_Deferred = false; }
			ActivateAll(s_Objects.Skip(before));
		}

		internal static GameObject Prefab(string path)
		{
			if (s_Prefabs.TryGetValue(path, out var go) && go) return go;
			if (!s_PrefabBuilders.TryGetValue(path, out var build)) return null;
			s_Asset++;
			try { go = build(); }
			finally { s_Asset--; }
			return s_Prefabs[path] = go;
		}

		/// <summary>Deep-copies an object with its children and components; references inside the
		/// copied tree point at the copies, as Unity's Instantiate does.</summary>
		internal static Object Clone(Object original)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			s_Asset++;
			try { root = CopyTree(src, map); }
			finally { s_Asset--; }
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			var all = Subtree(root);
			foreach (var g in all)
			{
				g.m_Live = true;
				s_Objects.Add(g);
				s_Behaviours.AddRange(g.m_Components.OfType<MonoBehaviour>());
			}
			if (!s_Deferred) ActivateAll(all);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			dst.tag = src.tag;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			Transform s = src.transform, d = dst.transform;
			d.m_LocalPosition = s.m_LocalPosition; d.m_LocalEuler = s.m_LocalEuler; d.m_LocalScale = s.m_LocalScale;
			if (s is RectTransform sr) ((RectTransform)d).m_SizeDelta = sr.m_SizeDelta;
			map[src] = dst; map[s] = d;
			foreach (var c in src.m_Components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(dst, copy, false);
				map[c] = copy;
			}
			foreach (var child in s.m_Children)
			{
				var cc = CopyTree(child.gameObject, map).transform;
				cc.m_Parent = d;
				d.m_Children.Add(cc);
			}
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) && t.Assembly != typeof(Host).Assembly) continue;
					if (Remap(f.GetValue(src), map, out var v)) f.SetValue(dst, v);
				}
		}

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>The copy of a serialized value: objects of the copied tree map to their copies;
		/// false for what Unity does not serialize (the copy keeps its own value).</summary>
		internal static bool Remap(object value, Dictionary<object, object> map, out object result)
		{
			result = value;
			switch (value)
			{
				// Structs are returned as they are. A serializable struct that holds a reference
				// into the copied tree still points at the original, while Unity's Instantiate
				// remaps references inside serialized structs too.
				case null: case string _: case ValueType _: return true;
				case Object o: result = map.TryGetValue(o, out var n) ? n : o; return true;
				case UnityEventBase e: result = e.Copy(map); return true;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map, out var x) ? x : a.GetValue(i), i);
					result = arr; return true;
			}
			var type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(Remap(item, map, out var x) ? x : item);
				result = list; return true;
			}
			if (!type.IsSerializable || type.IsGenericType) return false;
			result = s_MemberwiseClone.Invoke(value, null);
			// Only public fields are deep-copied and remapped. Private [SerializeField] fields
			// keep MemberwiseClone's shallow values, so they share lists and nested objects with
			// the original and point into the original tree. Unity's Instantiate copies and remaps
			// those fields as well.
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (!f.IsNotSerialized && !f.IsInitOnly && Remap(f.GetValue(value), map, out var x)) f.SetValue(result, x);
			return true;
		}

		/// <summary>Live, active objects in drawing order: roots as created, children in sibling order.</summary>
		public static List<GameObject> ActiveObjects()
		{
			var list = new List<GameObject>();
			void Walk(Transform t) { if (!t.gameObject.m_ActiveSelf || t.m_Destroyed) return; list.Add(t.gameObject); foreach (var c in t.m_Children) Walk(c); }
			foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed && go.transform.m_Parent == null) Walk(go.transform);
			return list;
		}

		/// <summary>The active object with that name, or a path ending like "firstBar/Tool1"; the
		/// last one drawn when several match.</summary>
		public static GameObject Find(string path)
		{
			var parts = path.Split('/');
			return ActiveObjects().LastOrDefault(go =>
			{
				var t = go.transform;
				for (int i = parts.Length - 1; i >= 0; i--, t = t.m_Parent)
					if (t == null || t.name != parts[i]) return false;
				return true;
			});
		}

		// ---- frames

		/// <summary>Runs one frame: Start, events, Update, coroutines, Invoke, end of frame, then
		/// pending destroys and a pending scene load.</summary>
		public static void Step()
		{
			Time.frameCount++;
			s_Time += Time.deltaTime;
			foreach (var mb in s_Behaviours.ToArray())
				if (Runs(mb) && !mb.m_Started) { mb.m_Started = true; Call(mb, "Start"); }
			var events = s_Events.ToArray();
			s_Events.Clear();
			foreach (var e in events) Guard(e, "input");
			foreach (var mb in s_Behaviours.ToArray())
				if (Runs(mb) && mb.m_Started) Call(mb, "Update");
			RunCoroutines(false);
			foreach (var inv in s_Invokes.Where(i => i.due <= s_Time + 1e-4).ToArray())
			{
				s_Invokes.Remove(inv);
				// A name with no parameterless method is skipped silently, because Call returns
				// when the lookup gives null. Unity logs an error for a method name it cannot
				// call.
				if (inv.mb && inv.mb.gameObject.activeInHierarchy) Call(inv.mb, inv.method);
			}
			RunCoroutines(true);
			foreach (var d in s_Destroys.Where(d => d.due <= s_Time + 1e-4).ToArray())
			{
				s_Destroys.Remove(d);
				DestroyNow(d.obj);
			}
			s_Objects.RemoveAll(g => g.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			if (s_PendingScene != null) LoadNow(s_PendingScene);
			Input.EndFrame();
		}

		static bool Runs(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled && mb.gameObject.m_Live && mb.gameObject.activeInHierarchy;

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !QuitRequested; i++) Step();
		}

		/// <summary>Runs the game for that many seconds of game time.</summary>
		public static void Run(float seconds) => Frames((int)Math.Round(seconds / Time.deltaTime));

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine");
			if (!mb.gameObject.activeInHierarchy)
			{
				Log("error: Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = mb };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (var c in s_Coroutines) if (c.m_Owner == (object)mb) c.m_Done = true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			s_InEndOfFrame = endOfFrame;
			foreach (var c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (!c.m_Owner || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
			s_InEndOfFrame = false;
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.m_Kind == Coroutine.EndOfFrame) return endOfFrame && Time.frameCount >= c.m_Frame;
			if (endOfFrame || Time.frameCount <= c.m_Frame) return false;
			switch (c.m_Kind)
			{
				case Coroutine.Seconds: return s_Time >= c.m_Until - 1e-4;
				case Coroutine.Custom: return !((CustomYieldInstruction)c.m_Wait).keepWaiting;
				default: return true;
			}
		}

		/// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				var top = c.m_Stack.Peek();
				bool more = false;
				Guard(() => more = top.MoveNext(), c.m_Owner.GetType().Name + " coroutine");
				if (c.m_Done) return;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) c.m_Done = true;
					continue;
				}
				object y = top.Current;
				c.m_Frame = Time.frameCount;
				c.m_Wait = y;
				switch (y)
				{
					case WaitForSeconds w: c.m_Kind = Coroutine.Seconds; c.m_Until = s_Time + w.m_Seconds; return;
					case WaitForEndOfFrame _: c.m_Kind = Coroutine.EndOfFrame; c.m_Frame += s_InEndOfFrame ? 1 : 0; return;
					case CustomYieldInstruction _: c.m_Kind = Coroutine.Custom; return;
					case IEnumerator e: c.m_Stack.Push(e); continue;
					// A yielded Coroutine falls to this case, so yield return StartCoroutine(...)
					// waits only one frame here. Unity waits until that coroutine finishes.
					default: c.m_Kind = Coroutine.NextFrame; return;
				}
			}
		}

		internal static void Invoke(MonoBehaviour mb, string method, float time) => s_Invokes.Add((mb, method, s_Time + time));
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal const int NextFrame = 0, Seconds = 1, EndOfFrame = 2, Custom = 3;
		internal MonoBehaviour m_Owner;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal int m_Kind, m_Frame;
		internal double m_Until;
		internal object m_Wait;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// This is not an IEnumerator here, unlike Unity's, whose MoveNext returns keepWaiting, so it
	/// cannot be enumerated or nested like one. The coroutine loop polls keepWaiting once per
	/// frame, after Update.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}
}
