// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (AddListener) and persistent
// ones, which a scene file would hold. Persistent listeners are the stand-in's own way for the
// host to wire a scene: Instantiate copies them with their targets pointed at the copies, and
// drops runtime listeners, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		[NonSerialized] List<(Object target, MethodInfo method, object arg, bool dynamic)> m_Persistent = new List<(Object, MethodInfo, object, bool)>();

		protected void AddPersistent(Delegate call, object arg, bool dynamic)
		{
			if (!(call.Target is Object target)) throw new ArgumentException("a persistent listener needs a method of a UnityEngine.Object");
			m_Persistent.Add((target, call.Method, arg, dynamic));
		}

		/// <summary>Wires a method of a scene object, as a scene file would.</summary>
		public void AddPersistentListener(UnityAction call) => AddPersistent(call, null, false);
		/// <summary>Wires a method of a scene object with a fixed argument, as a scene file would.</summary>
		public void AddPersistentListener<A>(UnityAction<A> call, A argument) => AddPersistent(call, argument, false);

		protected void InvokePersistent(object dynamicArg)
		{
			foreach (var p in m_Persistent.ToArray())
				if (p.target) p.method.Invoke(p.target, p.dynamic ? new[] { dynamicArg } : p.method.GetParameters().Length == 0 ? null : new[] { p.arg });
		}

		internal UnityEventBase Copy(Dictionary<object, object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (var p in m_Persistent)
				copy.m_Persistent.Add((map.TryGetValue(p.target, out var n) ? (Object)n : p.target, p.method, p.arg, p.dynamic));
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => m_Calls.Add(call);
		public void Invoke()
		{
			InvokePersistent(null);
			foreach (var c in m_Calls.ToArray()) c();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
		/// <summary>Wires a method of a scene object that takes the event's argument.</summary>
		public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call, null, true);
		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (var c in m_Calls.ToArray()) c(arg0);
		}
	}
}
