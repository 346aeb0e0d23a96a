// Stand-in for UnityEngine.GameObject (Unity engine): a named node with a Transform and a list of components.
// SetActive drives Awake/OnEnable/OnDisable down the hierarchy (Lifecycle.cs); Find looks through the active scene
// objects by name or path. Prefab assets loaded by Resources are GameObjects flagged as assets: not in the scene,
// never sent messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_ActiveInHierarchy;
		internal bool m_IsAsset;
		internal bool m_Registered;
		internal bool m_DontDestroy;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false, true)
		{
			m_ActiveInHierarchy = true;
		}

		/// <summary>Engine-side creation: assets stay out of the scene; clones are registered once complete.</summary>
		internal GameObject(string name, bool asset, bool register)
		{
			m_Name = name;
			m_IsAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (register && !asset)
				EngineLoop.Register(this);
		}

		public GameObject gameObject => this;

		public Transform transform => m_Transform;

		/// <summary>
		/// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is stored in this stub, while in Unity setting a tag that is not defined in
		/// the tag manager throws.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy => m_ActiveInHierarchy;

		public void SetActive(bool value)
		{
			// A destroyed object ignores SetActive in this stub, where Unity throws a
			// MissingReferenceException.
			if (m_Destroyed || m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			Lifecycle.RefreshActivation(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType) => AddComponentInternal(componentType, true);

		internal Component AddComponentInternal(Type type, bool runMessages)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
					return ReplaceTransformWithRect();
				return m_Transform;
			}
			if (runMessages)
				AddRequiredComponents(type, true);
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			c.m_GameObject = this;
			Serializer.FillDefaults(c);
			m_Components.Add(c);
			if (m_Registered)
				EngineLoop.Register(c);
			if (runMessages && c is MonoBehaviour b && m_Registered && m_ActiveInHierarchy)
				Lifecycle.AwakeAndEnable(b);
			return c;
		}

		/// <summary>Adds the components named by [RequireComponent(typeof(X))] on the type (and its bases) if missing.</summary>
		internal void AddRequiredComponents(Type type, bool runMessages)
		{
			foreach (Type required in RequiredComponents(type))
				if (GetComponent(required) == null)
					AddComponentInternal(required, runMessages);
		}

		private static readonly Dictionary<Type, Type[]> s_Required = new Dictionary<Type, Type[]>();

		private static Type[] RequiredComponents(Type type)
		{
			if (s_Required.TryGetValue(type, out Type[] found))
				return found;
			var list = new List<Type>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var data in t.GetCustomAttributesData())
					if (data.AttributeType.Name == "RequireComponent")
						foreach (var arg in data.ConstructorArguments)
							if (arg.Value is Type required && !list.Contains(required) && !required.IsAbstract)
								list.Add(required);
			return s_Required[type] = list.ToArray();
		}

		private RectTransform ReplaceTransformWithRect()
		{
			Transform old = m_Transform;
			var rt = new RectTransform();
			rt.m_GameObject = this;
			rt.m_LocalPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null)
				old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			rt.m_Children.AddRange(old.m_Children);
			foreach (Transform child in rt.m_Children)
				child.m_Parent = rt;
			old.m_Children.Clear();
			old.m_Parent = null;
			m_Components[m_Components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
			return rt;
		}

		/// <summary>
		/// T is not checked here, so a type that is neither a component nor an interface gives
		/// default, while Unity throws an ArgumentException for such a T.
		/// </summary>
		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !m_ActiveInHierarchy)
				return default(T);
			T found = GetComponent<T>();
			if (found != null)
				return found;
			foreach (Transform child in m_Transform.m_Children)
			{
				found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.m_ActiveInHierarchy)
				return;
			foreach (Component c in go.m_Components)
				if (c is T t)
					list.Add(t);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectInChildren(child.m_GameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.m_ActiveInHierarchy)
					continue;
				T found = t.m_GameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		/// <summary>An active scene object by name, or by path "Parent/Child" ("/Root/Child" anchors at a root).</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in FindAll(name))
				return go;
			return null;
		}

		/// <summary>Host use: every active scene object that Find would match, in creation order (Find takes the first).</summary>
		internal static IEnumerable<GameObject> FindAll(string name)
		{
			if (string.IsNullOrEmpty(name))
				yield break;
			bool rooted = name[0] == '/';
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				yield break;
			foreach (GameObject go in EngineLoop.s_GameObjects)
			{
				if (go.m_Destroyed || go.m_IsAsset || !go.m_ActiveInHierarchy || go.m_Name != parts[parts.Length - 1])
					continue;
				Transform t = go.m_Transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.m_Parent;
					if (t == null || t.m_GameObject.m_Name != parts[i])
						break;
				}
				if (i < 0 && (!rooted || t.m_Parent == null))
					yield return go;
			}
		}
	}
}
