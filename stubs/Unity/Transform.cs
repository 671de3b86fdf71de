// Stand-in for UnityEngine.Transform and RectTransform: world position = parent position +
// parent scale x local position; rotation is kept but does not move children;
// anchoredPosition is the local x/y.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();
		[NonSerialized] internal Vector3 m_LocalPosition, m_LocalEuler, m_LocalScale = Vector3.one;

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public Transform root => m_Parent == null ? this : m_Parent.root;
		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalEuler; set => m_LocalEuler = value; }
		/// <summary>
		/// World angles here are the parent's angles plus the local ones, axis by axis. Unity
		/// composes the rotations as quaternions instead, so the results differ once more than one
		/// axis is turned.
		/// </summary>
		public Vector3 eulerAngles
		{
			get => m_Parent == null ? m_LocalEuler : m_Parent.eulerAngles + m_LocalEuler;
			set => m_LocalEuler = m_Parent == null ? value : value - m_Parent.eulerAngles;
		}
		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
			set
			{
				if (m_Parent == null) { m_LocalPosition = value; return; }
				m_LocalPosition = Divide(value - m_Parent.position, m_Parent.lossyScale, m_LocalPosition);
			}
		}

		// A zero scale component keeps the old local value, since no local value gives that place.
		static Vector3 Divide(Vector3 v, Vector3 s, Vector3 keep) =>
			new Vector3(s.x != 0 ? v.x / s.x : keep.x, s.y != 0 ? v.y / s.y : keep.y, s.z != 0 ? v.z / s.z : keep.z);

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
			if (worldPositionStays)
			{
				m_LocalScale = p == null ? scale : Divide(scale, p.lossyScale, m_LocalScale);
				position = pos;
				eulerAngles = euler;
			}
		}

		/// <summary>
		/// A root transform keeps its place in this stub, while Unity moves it to the end of the
		/// scene's root objects.
		/// </summary>
		public void SetAsLastSibling()
		{
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Add(this);
		}

		/// <summary>Finds a child by name, or by a path like "a/b"; inactive children too.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.m_Children.Find(c => c.name == part && !c.m_Destroyed);
				if (t == null) return null;
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		[NonSerialized] internal Vector2 m_SizeDelta;
		public Vector2 anchoredPosition
		{
			get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
			set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
		}
		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
	}
}
