// Stand-in for Unity's message dispatch (Unity engine): the engine calls methods by name (Awake, Start, Update ...)
// at any access level, taking the most derived declaration. Lookups are cached per type as compiled delegates. An
// exception thrown by a message is logged and does not stop the caller, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class MessageTable
	{
		internal Func<object, object> Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit;
		internal Action<object, object> OnTriggerEnter, OnTriggerStay, OnTriggerExit, OnApplicationPause, OnApplicationFocus;

		private static readonly Dictionary<Type, MessageTable> s_Cache = new Dictionary<Type, MessageTable>();

		internal static MessageTable For(Type type)
		{
			if (s_Cache.TryGetValue(type, out MessageTable table))
				return table;
			table = new MessageTable();
			Type stop = typeof(MonoBehaviour).IsAssignableFrom(type) ? typeof(MonoBehaviour) : typeof(ScriptableObject);
			table.Awake = Find0(type, stop, "Awake");
			table.OnEnable = Find0(type, stop, "OnEnable");
			table.OnDisable = Find0(type, stop, "OnDisable");
			table.OnDestroy = Find0(type, stop, "OnDestroy");
			if (stop == typeof(MonoBehaviour))
			{
				table.Start = Find0(type, stop, "Start");
				table.FixedUpdate = Find0(type, stop, "FixedUpdate");
				table.Update = Find0(type, stop, "Update");
				table.LateUpdate = Find0(type, stop, "LateUpdate");
				table.OnGUI = Find0(type, stop, "OnGUI");
				table.OnApplicationQuit = Find0(type, stop, "OnApplicationQuit");
				table.OnTriggerEnter = Find1(type, stop, "OnTriggerEnter", typeof(Collider));
				table.OnTriggerStay = Find1(type, stop, "OnTriggerStay", typeof(Collider));
				table.OnTriggerExit = Find1(type, stop, "OnTriggerExit", typeof(Collider));
				table.OnApplicationPause = Find1(type, stop, "OnApplicationPause", typeof(bool));
				table.OnApplicationFocus = Find1(type, stop, "OnApplicationFocus", typeof(bool));
			}
			return s_Cache[type] = table;
		}

		private static MethodInfo FindMethod(Type type, Type stop, string name, Type[] parameters)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != stop; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, flags, null, parameters, null);
				if (m != null && !m.IsGenericMethodDefinition && !m.IsAbstract)
					return m;
			}
			return null;
		}

		private static Func<object, object> Find0(Type type, Type stop, string name)
		{
			MethodInfo m = FindMethod(type, stop, name, Type.EmptyTypes);
			if (m == null)
				return null;
			ParameterExpression target = Expression.Parameter(typeof(object), "target");
			Expression call = Expression.Call(Expression.Convert(target, m.DeclaringType), m);
			Expression body = m.ReturnType == typeof(void)
				? (Expression)Expression.Block(call, Expression.Constant(null, typeof(object)))
				: Expression.Convert(call, typeof(object));
			return Expression.Lambda<Func<object, object>>(body, target).Compile();
		}

		private static Action<object, object> Find1(Type type, Type stop, string name, Type parameter)
		{
			MethodInfo m = FindMethod(type, stop, name, new[] { parameter });
			if (m == null)
				return null;
			ParameterExpression target = Expression.Parameter(typeof(object), "target");
			ParameterExpression arg = Expression.Parameter(typeof(object), "arg");
			Expression call = Expression.Call(Expression.Convert(target, m.DeclaringType), m, Expression.Convert(arg, parameter));
			return Expression.Lambda<Action<object, object>>(call, target, arg).Compile();
		}
	}

	internal static class Messages
	{
		internal static object Send(Func<object, object> message, object target)
		{
			if (message == null)
				return null;
			try
			{
				return message(target);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		internal static void Send(Action<object, object> message, object target, object arg)
		{
			if (message == null)
				return;
			try
			{
				message(target, arg);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
