// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object outside the scene. CreateInstance
// constructs it and sends Awake then OnEnable, as Unity does; Destroy sends OnDisable then OnDestroy. It gets no
// other messages (no Start/Update).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
			EngineLoop.Register(this);
		}

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateRaw(type);
			if (so != null)
				SendCreated(so);
			return so;
		}

		/// <summary>Constructs the object (field initialisers run) without sending messages.</summary>
		internal static ScriptableObject CreateRaw(Type type)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Instance of " + type + " couldn't be created because it is abstract or not a ScriptableObject.");
				return null;
			}
			try
			{
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				Serializer.FillDefaults(so);
				return so;
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void SendCreated(ScriptableObject so)
		{
			MessageTable m = MessageTable.For(so.GetType());
			Messages.Send(m.Awake, so);
			if (!so.m_Destroyed)
				Messages.Send(m.OnEnable, so);
		}
	}
}
