// Stand-in for UnityEngine.EventSystems: a click or a drag the host delivers to a named object
// reaches the active and enabled handlers on it (or on its nearest ancestor that has one), as
// Unity's ExecuteEvents does; an EventTrigger runs the entries its scene wired. A raycast target
// drawn above the object's point (a popup's mask, the block layer) takes the press instead.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public enum EventTriggerType { PointerDown, PointerUp, PointerClick, BeginDrag, Drag, EndDrag }

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
		[Serializable] public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData data)
		{
			foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data);
		}
		public void OnPointerDown(PointerEventData d) => Execute(EventTriggerType.PointerDown, d);
		public void OnPointerUp(PointerEventData d) => Execute(EventTriggerType.PointerUp, d);
		public void OnPointerClick(PointerEventData d) => Execute(EventTriggerType.PointerClick, d);
		public void OnBeginDrag(PointerEventData d) => Execute(EventTriggerType.BeginDrag, d);
		public void OnDrag(PointerEventData d) => Execute(EventTriggerType.Drag, d);
		public void OnEndDrag(PointerEventData d) => Execute(EventTriggerType.EndDrag, d);
	}

	public class EventSystem
	{
		static bool Enabled(Component c) => c is Behaviour b ? b.isActiveAndEnabled : !c.m_Destroyed && c.gameObject.activeInHierarchy;

		/// <summary>The object itself or its nearest ancestor with an active, enabled T.</summary>
		internal static GameObject Handler<T>(GameObject go) where T : class
		{
			for (var t = go.transform; t != null; t = t.m_Parent)
				if (t.gameObject.m_Components.Exists(c => c is T && Enabled(c))) return t.gameObject;
			return null;
		}

		internal static void Send<T>(GameObject go, Action<T> call) where T : class
		{
			if (!go) return;
			foreach (var c in go.m_Components.ToArray()) if (c is T h && Enabled(c)) call(h);
		}

		internal static void Bubble<T>(GameObject go, Action<T> call) where T : class
		{
			var h = Handler<T>(go);
			if (h) Send(h, call);
		}
	}
}

namespace UnityEngine
{
	public static partial class Host
	{
		static readonly List<Action> s_Events = new List<Action>();

		static Vector3 ScreenPoint(GameObject go)
		{
			var p = go.transform.position;
			var cam = Camera.main;
			return cam ? cam.WorldToScreenPoint(p) : new Vector3(p.x * 100 + Screen.width / 2f, p.y * 100 + Screen.height / 2f, 0);
		}

		/// <summary>The raycast target drawn above the object that covers its point, if any.</summary>
		static GameObject Cover(GameObject target, Vector3 point)
		{
			var all = ActiveObjects();
			for (int i = all.Count - 1; i > all.IndexOf(target); i--)
			{
				var go = all[i];
				var g = go.GetComponent<UI.Graphic>();
				if (!g || !g.enabled || !g.raycastTarget || !(go.transform is RectTransform rt) || IsUnder(go.transform, target.transform)) continue;
				Vector3 c = ScreenPoint(go), s = rt.lossyScale * 100;
				if (Math.Abs(point.x - c.x) <= Math.Abs(rt.sizeDelta.x * s.x) / 2 && Math.Abs(point.y - c.y) <= Math.Abs(rt.sizeDelta.y * s.y) / 2) return go;
			}
			return null;
		}

		static bool IsUnder(Transform t, Transform ancestor)
		{
			for (; t != null; t = t.m_Parent) if (t == ancestor) return true;
			return false;
		}

		static GameObject Press(string path, out Vector3 point)
		{
			point = Vector3.zero;
			var go = Find(path);
			if (!go) { Log("error: no active object '" + path + "'"); return null; }
			point = ScreenPoint(go);
			var cover = Cover(go, point);
			if (!cover) return go;
			Log("blocked: " + path + " is under " + cover.name);
			return null;
		}

		/// <summary>Taps the active object at that name or path: press in one frame, release and
		/// click in the next. False when it is missing or covered.</summary>
		public static bool Click(string path)
		{
			var go = Press(path, out var point);
			if (!go) { Step(); return false; }
			var data = new PointerEventData(null) { position = point };
			Input.mousePosition = point;
			s_Events.Add(() => { Input.s_Down = Input.s_Held = true; EventSystem.Bubble<IPointerDownHandler>(go, h => h.OnPointerDown(data)); });
			Step();
			s_Events.Add(() =>
			{
				Input.s_Held = false; Input.s_Up = true;
				EventSystem.Bubble<IPointerUpHandler>(go, h => h.OnPointerUp(data));
				EventSystem.Bubble<IPointerClickHandler>(go, h => h.OnPointerClick(data));
			});
			Step();
			return true;
		}

		/// <summary>Presses on the object, moves the pointer onto the target over ten frames, holds
		/// it there for the given seconds and releases.</summary>
		public static bool Drag(string path, string targetPath, float hold = 0.5f)
		{
			var go = Press(path, out var start);
			var target = Find(targetPath);
			if (!go || !target) { if (!target) Log("error: no active object '" + targetPath + "'"); Step(); return false; }
			var end = ScreenPoint(target);
			var data = new PointerEventData(null) { position = start };
			GameObject drag = null;
			Input.mousePosition = start;
			s_Events.Add(() =>
			{
				Input.s_Down = Input.s_Held = true;
				EventSystem.Bubble<IPointerDownHandler>(go, h => h.OnPointerDown(data));
				drag = EventSystem.Handler<IDragHandler>(go);
				EventSystem.Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
			});
			Step();
			for (int i = 1; i <= 10; i++)
			{
				var p = Vector3.Lerp(start, end, i / 10f);
				s_Events.Add(() => { Input.mousePosition = p; data.position = p; EventSystem.Send<IDragHandler>(drag, h => h.OnDrag(data)); });
				Step();
			}
			Run(hold);
			s_Events.Add(() =>
			{
				Input.s_Held = false; Input.s_Up = true;
				EventSystem.Bubble<IPointerUpHandler>(go, h => h.OnPointerUp(data));
				EventSystem.Send<IEndDragHandler>(drag, h => h.OnEndDrag(data));
			});
			Step();
			return true;
		}

		/// <summary>A frame in which the key goes down.</summary>
		public static void Key(KeyCode key)
		{
			s_Events.Add(() => Input.s_Keys.Add(key));
			Step();
		}

		/// <summary>Types the text into the active input field at that name or path.</summary>
		public static bool TypeText(string path, string text)
		{
			var field = Find(path)?.GetComponent<UI.InputField>();
			if (field) field.text = text;
			else Log("error: no input field '" + path + "'");
			Step();
			return field;
		}
	}
}
