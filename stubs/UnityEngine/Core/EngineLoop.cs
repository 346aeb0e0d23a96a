// Host API of the stand-in engine (not a Unity name; used by player/ and tests/ only): runs frames the way the
// engine player does, resets the whole engine state between tests, and feeds input. Also holds the registries of
// live objects that Find, FindObjectsOfType, scene loads and the frame loop walk.
//
// Frame(dt): time advances; async operations due complete; Start for new behaviours; fixed steps of 0.02 s of scaled
// time (FixedUpdate, then trigger overlaps); drag events; Update; coroutines; animators (their states' events and
// objects turned on/off); LateUpdate; OnGUI; end-of-frame coroutines; pending destroys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		internal static readonly List<Collider> s_Colliders = new List<Collider>();
		internal static readonly List<Animator> s_Animators = new List<Animator>();
		internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
		internal static readonly List<AsyncOperation> s_PendingOperations = new List<AsyncOperation>();
		private static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static int s_DeadCount;
		private static float s_FixedAccumulator;
		private static bool s_QuitSent;

		/// <summary>Set by Application.Quit (and Quit()); the host stops running frames when it sees it.</summary>
		public static bool QuitRequested { get; private set; }

		/// <summary>What Application.systemLanguage reports: the machine's language (French under LANG=fr_FR.UTF-8),
		/// Unknown when it names none; Reset sets English, so tests do not depend on the machine.</summary>
		public static SystemLanguage SystemLanguage { get; set; } = MachineLanguage();

		private static SystemLanguage MachineLanguage()
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentUICulture;
			if (!culture.IsNeutralCulture)
				culture = culture.Parent;
			SystemLanguage language;
			return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
		}

		/// <summary>What Application.internetReachability reports.</summary>
		public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The folder Resources.Load reads (default: Resources/ beside the built assemblies).</summary>
		public static string ResourcesFolder
		{
			get { return s_ResourcesFolder ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set
			{
				s_ResourcesFolder = value;
				Resources.ClearCache();
			}
		}

		private static string s_ResourcesFolder;

		/// <summary>The live scene objects (active or not), in creation order.</summary>
		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				foreach (GameObject go in s_GameObjects.ToArray())
					if (!go.m_Destroyed && !go.m_IsAsset)
						yield return go;
			}
		}

		public static void Frames(int count, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Frame(deltaTime);
		}

		public static void Frame(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			CompleteOperations();
			RunStarts();
			s_FixedAccumulator += Time.deltaTime;
			float step = Time.fixedDeltaTime;
			while (s_FixedAccumulator >= step - 1e-6f)
			{
				s_FixedAccumulator -= step;
				Time.s_InFixedStep = true;
				RunMessage(m => m.FixedUpdate);
				Physics.StepTriggers();
				Time.s_InFixedStep = false;
				RunStarts();
			}
			RunStarts();
			SendDragEvents();
			RunMessage(m => m.Update);
			CoroutineScheduler.RunPhase(false);
			RunAnimators();
			RunMessage(m => m.LateUpdate);
			GUI.s_Buttons.Clear();
			RunMessage(m => m.OnGUI);
			GUI.s_Press = null;
			CoroutineScheduler.RunPhase(true);
			ProcessDestroys(false);
			Input.EndFrame();
			Compact();
		}

		private static void CompleteOperations()
		{
			if (s_PendingOperations.Count == 0)
				return;
			foreach (AsyncOperation op in s_PendingOperations.ToArray())
				if (op.m_DoneFrame <= Time.frameCount)
				{
					s_PendingOperations.Remove(op);
					op.Complete();
				}
		}

		private static void RunStarts()
		{
			for (int i = 0; i < s_PendingStart.Count; i++)
			{
				MonoBehaviour b = s_PendingStart[i];
				if (b.m_Destroyed || b.m_Started)
				{
					s_PendingStart.RemoveAt(i--);
					continue;
				}
				if (!b.m_Awoken || !b.m_Enabled || !b.m_GameObject.m_ActiveInHierarchy)
					continue;
				b.m_Started = true;
				s_PendingStart.RemoveAt(i--);
				object result = Messages.Send(b.Messages.Start, b);
				if (result is System.Collections.IEnumerator routine && b.isActiveAndEnabled)
					b.StartCoroutine(routine);
			}
		}

		private static void RunAnimators()
		{
			int count = s_Animators.Count;
			for (int i = 0; i < count; i++)
				if (s_Animators[i].isActiveAndEnabled)
					s_Animators[i].Animate();
		}

		private static void RunMessage(Func<MessageTable, Func<object, object>> select)
		{
			int count = s_Behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour b = s_Behaviours[i];
				if (b.m_Destroyed || !b.m_Started || !b.m_Enabled || !b.m_GameObject.m_ActiveInHierarchy)
					continue;
				Func<object, object> message = select(b.Messages);
				if (message != null)
					Messages.Send(message, b);
			}
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			s_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, time));
		}

		private static void ProcessDestroys(bool all)
		{
			for (int pass = 0; pass < 100 && s_PendingDestroys.Count > 0; pass++)
			{
				var due = new List<Object>();
				for (int i = 0; i < s_PendingDestroys.Count; i++)
					if (all || s_PendingDestroys[i].Value <= Time.time)
					{
						due.Add(s_PendingDestroys[i].Key);
						s_PendingDestroys.RemoveAt(i--);
					}
				if (due.Count == 0)
					break;
				foreach (Object obj in due)
					Lifecycle.DestroyNow(obj);
			}
		}

		private static void Compact()
		{
			if (s_DeadCount == 0)
				return;
			s_DeadCount = 0;
			s_GameObjects.RemoveAll(g => g.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Colliders.RemoveAll(c => c.m_Destroyed);
			s_Animators.RemoveAll(a => a.m_Destroyed);
			s_ScriptableObjects.RemoveAll(s => s.m_Destroyed);
			s_PendingDestroys.RemoveAll(p => p.Key.m_Destroyed);
		}

		internal static void Register(GameObject go)
		{
			go.m_Registered = true;
			s_GameObjects.Add(go);
			foreach (Component c in go.m_Components)
				Register(c);
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour b)
			{
				s_Behaviours.Add(b);
				s_PendingStart.Add(b);
			}
			else if (c is Collider collider)
				s_Colliders.Add(collider);
			else if (c is Animator animator)
				s_Animators.Add(animator);
		}

		internal static void Register(ScriptableObject so) => s_ScriptableObjects.Add(so);

		/// <summary>Loaded assets are listed too, so FindObjectsOfTypeAll sees them.</summary>
		internal static void RegisterAsset(GameObject go) => s_GameObjects.Add(go);

		/// <summary>
		/// Live objects of a type: GameObjects, components (interfaces allowed), ScriptableObjects. Without
		/// includeAll only active scene objects; with it also inactive ones and loaded assets.
		/// </summary>
		internal static IEnumerable<Object> FindLive(Type type, bool includeAll)
		{
			bool wantGameObjects = type.IsAssignableFrom(typeof(GameObject));
			bool wantComponents = type.IsInterface || type.IsAssignableFrom(typeof(Component)) || typeof(Component).IsAssignableFrom(type);
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || (!includeAll && (go.m_IsAsset || !go.m_ActiveInHierarchy)))
					continue;
				if (wantGameObjects)
					yield return go;
				if (wantComponents)
					foreach (Component c in go.m_Components.ToArray())
						if (!c.m_Destroyed && type.IsInstanceOfType(c))
							yield return c;
			}
			if (type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface)
				foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
					if (!so.m_Destroyed && type.IsInstanceOfType(so))
						yield return so;
		}

		/// <summary>Destroys at once every scene root not kept by DontDestroyOnLoad (a scene load).</summary>
		internal static void DestroySceneObjects()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && !go.m_IsAsset && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroy)
					Lifecycle.DestroyNow(go);
		}

		/// <summary>Sends OnApplicationQuit to every behaviour on an active object and saves PlayerPrefs (once).</summary>
		public static void Quit()
		{
			QuitRequested = true;
			if (s_QuitSent)
				return;
			s_QuitSent = true;
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_Destroyed && b.m_GameObject.m_ActiveInHierarchy)
					Messages.Send(b.Messages.OnApplicationQuit, b);
			PlayerPrefs.Flush();
		}

		/// <summary>Sends OnApplicationPause(paused) to every behaviour on an active object.</summary>
		public static void ApplicationPause(bool paused) => SendToAll(m => m.OnApplicationPause, paused);

		/// <summary>Sends OnApplicationFocus(focused) to every behaviour on an active object.</summary>
		public static void ApplicationFocus(bool focused) => SendToAll(m => m.OnApplicationFocus, focused);

		private static void SendToAll(Func<MessageTable, Action<object, object>> select, object arg)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_Destroyed && b.m_GameObject.m_ActiveInHierarchy)
					Messages.Send(select(b.Messages), b, arg);
		}

		/// <summary>Drops every object, cache and engine state (time, input, scenes, PlayerPrefs, Resources) for a fresh test.</summary>
		public static void Reset()
		{
			PlayerPrefs.Flush();
			PlayerPrefs.ClearCache();
			foreach (GameObject go in s_GameObjects)
			{
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
				go.m_Destroyed = true;
				go.m_ActiveInHierarchy = false;
			}
			foreach (ScriptableObject so in s_ScriptableObjects)
				so.m_Destroyed = true;
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_PendingStart.Clear();
			s_Colliders.Clear();
			s_Animators.Clear();
			s_ScriptableObjects.Clear();
			s_PendingOperations.Clear();
			s_PendingDestroys.Clear();
			s_DeadCount = 0;
			s_FixedAccumulator = 0f;
			CoroutineScheduler.Clear();
			s_DragOwner = null;
			GUI.s_Press = null;
			GUI.s_Buttons.Clear();
			Physics.Clear();
			Resources.ClearCache();
			Time.Reset();
			Input.Reset();
			SceneManagement.SceneManager.Reset();
			HolderState.Reset();
			QuitRequested = false;
			s_QuitSent = false;
			SystemLanguage = SystemLanguage.English;
			InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void KeyDown(KeyCode key) => Input.Press(key);

		public static void KeyUp(KeyCode key) => Input.Release(key);

		/// <summary>Down now, up automatically after the next frame.</summary>
		public static void PressKey(KeyCode key) => Input.Tap(key);

		public static void MouseDown(int button) => Input.PressMouse(button);

		public static void MouseUp(int button) => Input.ReleaseMouse(button);

		public static void MousePosition(Vector3 position) => Input.s_MousePosition = position;

		/// <summary>The value Input.GetAxis(name) reads until fed again (0 unless fed).</summary>
		public static void Axis(string name, float value) => Input.s_Axes[name] = value;
	}
}
