// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): components hang off a GameObject
// and forward the GetComponent family to it; Behaviour.enabled drives OnEnable/OnDisable; MonoBehaviour receives
// the engine's messages (found by name, Messages.cs) and runs coroutines (Coroutines.cs).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;

		public Transform transform => m_GameObject?.m_Transform;

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();

		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);

		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

		public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);

		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);

		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Lifecycle.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && (object)m_GameObject != null && m_GameObject.m_ActiveInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;
		internal int m_CoroutineCount;
		private MessageTable m_Messages;

		internal MessageTable Messages => m_Messages ?? (m_Messages = MessageTable.For(GetType()));

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// A null routine only logs an error and returns null in this stub, whereas Unity
			// throws a NullReferenceException.
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (m_Destroyed || (object)m_GameObject == null || m_GameObject.m_IsAsset || !m_GameObject.m_ActiveInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return CoroutineScheduler.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if ((object)routine != null && routine.m_Owner == this)
				CoroutineScheduler.Stop(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			if (routine != null)
				CoroutineScheduler.Stop(this, routine);
		}

		/// <summary>Stops coroutines started by method name; the stand-in starts none that way, so this stops nothing.</summary>
		public void StopCoroutine(string methodName)
		{
		}

		public void StopAllCoroutines() => CoroutineScheduler.StopAll(this);
	}
}
