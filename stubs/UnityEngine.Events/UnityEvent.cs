// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and the UnityEvent family the game fires and
// subclasses. Runtime listeners (AddListener) run in the order added, after the calls wired in a prefab
// (m_PersistentCalls, the JSON form of an inspector-wired event); RemoveAllListeners drops the runtime ones only.
// Runtime listeners are not serialized, so an Instantiate copy starts without them, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>How a prefab-wired call gets its argument: none, the event's own arguments, or a fixed value.</summary>
	public enum PersistentListenerMode { Void, EventDefined, Object, Int, Float, String, Bool }

	/// <summary>
	/// One inspector-wired call: the public method m_MethodName on m_Target (a component or a GameObject).
	/// JSON: {"m_Target": {"ref": "", "component": "Ns.Type"}, "m_MethodName": "OnRetry"} and, for an argument,
	/// "m_Mode": "Bool" with "m_BoolArgument": true (likewise Int/Float/String/Object), or "m_Mode": "EventDefined".
	/// </summary>
	[Serializable]
	public class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName;
		public PersistentListenerMode m_Mode;
		public Object m_ObjectArgument;
		public int m_IntArgument;
		public float m_FloatArgument;
		public string m_StringArgument;
		public bool m_BoolArgument;

		[NonSerialized] private MethodInfo method;

		internal void Invoke(object[] eventArgs, Type[] eventTypes)
		{
			if (m_Target == null)
				return;
			object[] args;
			Type[] types;
			switch (m_Mode)
			{
				case PersistentListenerMode.EventDefined: args = eventArgs; types = eventTypes; break;
				case PersistentListenerMode.Object: args = new object[] { m_ObjectArgument }; types = null; break;
				case PersistentListenerMode.Int: args = new object[] { m_IntArgument }; types = new[] { typeof(int) }; break;
				case PersistentListenerMode.Float: args = new object[] { m_FloatArgument }; types = new[] { typeof(float) }; break;
				case PersistentListenerMode.String: args = new object[] { m_StringArgument }; types = new[] { typeof(string) }; break;
				case PersistentListenerMode.Bool: args = new object[] { m_BoolArgument }; types = new[] { typeof(bool) }; break;
				default: args = Array.Empty<object>(); types = Type.EmptyTypes; break;
			}
			if (method == null)
				method = Find(m_Target.GetType(), types)
					?? throw new MissingMethodException(m_Target.GetType().FullName, m_MethodName + " (prefab-wired " + m_Mode + " call)");
			method.Invoke(m_Target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		private MethodInfo Find(Type type, Type[] types)
		{
			if (types != null)
				return type.GetMethod(m_MethodName, BindingFlags.Public | BindingFlags.Instance, null, types, null);
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name == m_MethodName && ps.Length == 1 && typeof(Object).IsAssignableFrom(ps[0].ParameterType)
					&& ((object)m_ObjectArgument == null || ps[0].ParameterType.IsInstanceOfType(m_ObjectArgument)))
					return m;
			}
			return null;
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] private PersistentCall[] m_PersistentCalls;
		[NonSerialized] private List<Delegate> m_Calls;

		public void RemoveAllListeners()
		{
			if (m_Calls != null)
				m_Calls.Clear();
		}

		protected void AddCall(Delegate call)
		{
			if (m_Calls == null)
				m_Calls = new List<Delegate>();
			m_Calls.Add(call);
		}

		/// <summary>
		/// Takes a snapshot of the runtime listeners (listeners added or removed while the event runs take effect
		/// from the next Invoke), runs the prefab-wired calls and returns the snapshot for the caller to run.
		/// </summary>
		protected Delegate[] PrepareInvoke(object[] eventArgs, Type[] eventTypes)
		{
			Delegate[] calls = m_Calls == null || m_Calls.Count == 0 ? Array.Empty<Delegate>() : m_Calls.ToArray();
			if (m_PersistentCalls != null)
				foreach (PersistentCall call in m_PersistentCalls)
					if (call != null)
						call.Invoke(eventArgs, eventTypes);
			return calls;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddCall(call);

		public void Invoke()
		{
			foreach (Delegate call in PrepareInvoke(Array.Empty<object>(), Type.EmptyTypes))
				((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddCall(call);

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in PrepareInvoke(new object[] { arg0 }, new[] { typeof(T0) }))
				((UnityAction<T0>)call)(arg0);
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		/// <summary>The game only fires these events; their listeners are the prefab-wired calls.</summary>
		public void Invoke(T0 arg0, T1 arg1) => PrepareInvoke(new object[] { arg0, arg1 }, new[] { typeof(T0), typeof(T1) });
	}
}
