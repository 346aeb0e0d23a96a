// Stand-in for UnityEngine.Object (Unity engine): the base of every engine object. Unity's null rule (a destroyed
// object compares equal to null and is false as a bool), Instantiate (deep copy, see Cloner.cs), Destroy at the end
// of the frame, DestroyImmediate, DontDestroyOnLoad and FindObject(s)OfType over the live scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextInstanceID;

		internal int m_InstanceID = ++s_NextInstanceID;
		internal string m_Name;
		internal bool m_Destroyed;

		public string name
		{
			// A destroyed object still reports its name here, while Unity throws a
			// MissingReferenceException when name is read on a destroyed object.
			get
			{
				var c = this as Component;
				if ((object)c != null && (object)c.m_GameObject != null)
					return c.m_GameObject.m_Name;
				return m_Name ?? "";
			}
			set
			{
				var c = this as Component;
				if ((object)c != null && (object)c.m_GameObject != null)
					c.m_GameObject.m_Name = value;
				else
					m_Name = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

		internal static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => !IsNull(exists);

		/// <summary>A field-by-field copy with a fresh instance id (Cloner uses it for non-GameObject assets).</summary>
		internal Object ShallowCopy()
		{
			var copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextInstanceID;
			copy.m_Destroyed = false;
			return copy;
		}

		/// <summary>For objects made without running their constructors (blank asset placeholders).</summary>
		internal void AssignNewInstanceID() => m_InstanceID = ++s_NextInstanceID;

		public static T Instantiate<T>(T original) where T : Object
			=> (T)Cloner.Instantiate(original, false, default(Vector3), default(Quaternion));

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
			=> (T)Cloner.Instantiate(original, true, position, rotation);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
			=> Cloner.Instantiate(original, true, position, rotation);

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			if (IsAsset(obj))
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss (" + obj.name + ").");
				return;
			}
			EngineLoop.ScheduleDestroy(obj, Time.time + Math.Max(0f, t));
		}

		/// <summary>
		/// This stub has no DestroyImmediate(obj, allowDestroyingAssets) overload, so an asset can
		/// never be destroyed here; Unity removes the asset when that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			if (IsAsset(obj))
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss (" + obj.name + ").");
				return;
			}
			Lifecycle.DestroyNow(obj);
		}

		private static bool IsAsset(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.m_GameObject;
			return (object)go != null && go.m_IsAsset;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.m_GameObject;
			if (IsNull(go))
				return;
			// A child object (or a component on one) marks its root as kept, so the whole tree
			// survives a scene load; Unity instead warns that DontDestroyOnLoad only works for
			// root GameObjects and keeps nothing.
			go.m_Transform.root.m_GameObject.m_DontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in EngineLoop.FindLive(typeof(T), false))
				return (T)o;
			return null;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineLoop.FindLive(type, false))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (Object o in EngineLoop.FindLive(typeof(T), false))
				list.Add((T)o);
			return list.ToArray();
		}
	}
}
