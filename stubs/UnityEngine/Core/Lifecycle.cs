// Stand-in for Unity's object lifecycle (Unity engine): activation down the hierarchy (Awake once, when the object
// first becomes active; OnEnable/OnDisable as a behaviour becomes active-and-enabled or stops being so; coroutines
// stop when the object is deactivated) and destruction (OnDisable, OnDestroy, then the object reads as null).
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		/// <summary>Recomputes activeInHierarchy below go and sends the messages for every object whose state changed.</summary>
		internal static void RefreshActivation(GameObject go)
		{
			Transform parent = go.m_Transform.m_Parent;
			bool parentActive = (object)parent == null || parent.m_GameObject.m_ActiveInHierarchy;
			var changed = new List<GameObject>();
			Collect(go, parentActive, changed);
			foreach (GameObject g in changed)
				Sync(g);
		}

		/// <summary>Sets the activation of a freshly built tree (clone or asset) and sends its messages.</summary>
		internal static void ActivateNewTree(GameObject root)
		{
			var changed = new List<GameObject>();
			Collect(root, true, changed);
			foreach (GameObject g in changed)
				Sync(g);
		}

		private static void Collect(GameObject go, bool parentActive, List<GameObject> changed)
		{
			bool now = parentActive && go.m_ActiveSelf;
			if (now == go.m_ActiveInHierarchy)
				return;
			go.m_ActiveInHierarchy = now;
			changed.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.m_GameObject, now, changed);
		}

		/// <summary>Brings the behaviours of go in line with its current activeInHierarchy.</summary>
		private static void Sync(GameObject go)
		{
			if (go.m_IsAsset || go.m_Destroyed || !go.m_Registered)
				return;
			Component[] components = go.m_Components.ToArray();
			if (go.m_ActiveInHierarchy)
			{
				foreach (Component c in components)
				{
					if (!go.m_ActiveInHierarchy)
						break;
					if (c is MonoBehaviour b && !b.m_Destroyed)
						AwakeAndEnable(b);
				}
			}
			else
			{
				foreach (Component c in components)
				{
					if (c is MonoBehaviour b && !b.m_Destroyed)
					{
						CoroutineScheduler.StopAll(b);
						Disable(b);
					}
				}
			}
		}

		internal static void AwakeAndEnable(MonoBehaviour b)
		{
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Messages.Send(b.Messages.Awake, b);
			}
			if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.m_GameObject.m_ActiveInHierarchy)
			{
				b.m_OnEnableCalled = true;
				Messages.Send(b.Messages.OnEnable, b);
			}
		}

		private static void Disable(MonoBehaviour b)
		{
			if (!b.m_OnEnableCalled)
				return;
			b.m_OnEnableCalled = false;
			Messages.Send(b.Messages.OnDisable, b);
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			var b = behaviour as MonoBehaviour;
			if ((object)b == null || b.m_Destroyed || (object)b.m_GameObject == null || !b.m_GameObject.m_Registered)
				return;
			if (!b.m_GameObject.m_ActiveInHierarchy)
				return;
			if (b.m_Enabled)
				AwakeAndEnable(b);
			else
				Disable(b);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			switch (obj)
			{
				case GameObject go:
					DestroyGameObject(go);
					break;
				case Transform t:
					Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					break;
				case Component c:
					DestroyComponent(c);
					break;
				case ScriptableObject so:
					MessageTable m = MessageTable.For(so.GetType());
					Messages.Send(m.OnDisable, so);
					Messages.Send(m.OnDestroy, so);
					so.m_Destroyed = true;
					EngineLoop.s_DeadCount++;
					break;
				default:
					obj.m_Destroyed = true;
					break;
			}
		}

		private static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b && !c.m_GameObject.m_IsAsset)
			{
				CoroutineScheduler.StopAll(b);
				Disable(b);
				if (b.m_Awoken)
					Messages.Send(b.Messages.OnDestroy, b);
			}
			c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
			EngineLoop.s_DeadCount++;
		}

		private static void DestroyGameObject(GameObject go)
		{
			var all = new List<GameObject>();
			CollectSubtree(go, all);
			if (!go.m_IsAsset)
			{
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour b && !b.m_Destroyed)
						{
							CoroutineScheduler.StopAll(b);
							Disable(b);
						}
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour b && !b.m_Destroyed && b.m_Awoken)
							Messages.Send(b.Messages.OnDestroy, b);
			}
			Transform parent = go.m_Transform.m_Parent;
			if ((object)parent != null)
			{
				parent.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
			}
			foreach (GameObject g in all)
			{
				if (g.m_Destroyed)
					continue;
				foreach (Component c in g.m_Components)
				{
					if (c is MonoBehaviour b)
						CoroutineScheduler.StopAll(b);
					c.m_Destroyed = true;
				}
				g.m_Destroyed = true;
				g.m_ActiveInHierarchy = false;
			}
			EngineLoop.s_DeadCount++;
		}

		private static void CollectSubtree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectSubtree(child.m_GameObject, all);
		}
	}
}
