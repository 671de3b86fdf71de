// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): no rendering; destroyed objects compare equal to null, lifecycle
// messages and coroutines are run by the frame loop in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && m_Destroyed;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		/// <summary>
		/// Gives only the name; Unity's version adds the type in parentheses after it.
		/// </summary>
		public override string ToString() => name;

		public static void Destroy(Object obj, float t = 0) => Host.Destroy(obj, t);
		public static void DestroyObject(Object obj, float t = 0) => Host.Destroy(obj, t);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Host.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_DontDestroy = true;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original);
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true, m_Live, m_DontDestroy;
		/// <summary>
		/// Takes any string, and FindGameObjectWithTag gives null when no active object has that
		/// tag. Unity throws when a tag is not defined in its tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// Only a RectTransform type is acted on and the other listed types are ignored, while
			// Unity's constructor adds each one as a component.
			bool rect = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
			Host.Attach(this, rect ? new RectTransform() : new Transform(), false);
			Host.Created(this);
		}

		public Transform transform => m_Transform;
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => Host.SetActive(this, value);

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Host.Attach(this, c, true);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>()
		{
			foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t;
			return default;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(m_Transform, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list, bool inactive)
		{
			if (!inactive && !t.gameObject.activeInHierarchy) return;
			foreach (var c in t.gameObject.m_Components) if (c is T x && !c.m_Destroyed) list.Add(x);
			foreach (var child in t.m_Children) Collect(child, list, inactive);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in Host.ActiveObjects()) if (go.tag == tag) return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.m_Transform;
		public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => Host.SetEnabled(this, value); }
		public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken, m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Host.StopCoroutines(this);
		public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time);
		public static void print(object message) => Debug.Log(message);
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// Header, Space and Range drop their arguments here; Unity's versions keep them in public
	/// fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
