// Stand-in for UnityEngine.Input (Unity engine): keys, mouse buttons, mouse position and axes as fed by the host
// through EngineLoop. A key fed down reads GetKeyDown during the next frame only and GetKey until it is fed up; a key
// fed up reads GetKeyUp during the next frame. No touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<KeyCode> s_HeldKeys = new HashSet<KeyCode>();
		private static readonly Dictionary<KeyCode, int> s_KeyDownFrame = new Dictionary<KeyCode, int>();
		private static readonly Dictionary<KeyCode, int> s_KeyUpFrame = new Dictionary<KeyCode, int>();
		private static readonly Dictionary<KeyCode, int> s_AutoRelease = new Dictionary<KeyCode, int>();
		private static readonly HashSet<int> s_HeldButtons = new HashSet<int>();
		private static readonly Dictionary<int, int> s_ButtonDownFrame = new Dictionary<int, int>();
		private static readonly Dictionary<int, int> s_ButtonUpFrame = new Dictionary<int, int>();
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		internal static Vector3 s_MousePosition;

		public static bool GetKey(KeyCode key) => s_HeldKeys.Contains(key);

		public static bool GetKeyDown(KeyCode key) => s_KeyDownFrame.TryGetValue(key, out int f) && f == Time.frameCount;

		public static bool GetKeyUp(KeyCode key) => s_KeyUpFrame.TryGetValue(key, out int f) && f == Time.frameCount;

		public static bool GetMouseButton(int button) => s_HeldButtons.Contains(button);

		public static bool GetMouseButtonDown(int button) => s_ButtonDownFrame.TryGetValue(button, out int f) && f == Time.frameCount;

		public static bool GetMouseButtonUp(int button) => s_ButtonUpFrame.TryGetValue(button, out int f) && f == Time.frameCount;

		public static Vector3 mousePosition => s_MousePosition;

		public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;

		public static bool multiTouchEnabled { get; set; } = true;

		internal static void Press(KeyCode key)
		{
			if (s_HeldKeys.Add(key))
				s_KeyDownFrame[key] = Time.frameCount + 1;
		}

		internal static void Release(KeyCode key)
		{
			s_AutoRelease.Remove(key);
			if (s_HeldKeys.Remove(key))
				s_KeyUpFrame[key] = Time.frameCount + 1;
		}

		internal static void Tap(KeyCode key)
		{
			Press(key);
			s_AutoRelease[key] = Time.frameCount + 1;
		}

		internal static void PressMouse(int button)
		{
			if (s_HeldButtons.Add(button))
				s_ButtonDownFrame[button] = Time.frameCount + 1;
		}

		internal static void ReleaseMouse(int button)
		{
			if (s_HeldButtons.Remove(button))
				s_ButtonUpFrame[button] = Time.frameCount + 1;
		}

		/// <summary>Releases the keys tapped with PressKey once the frame that saw them down has ended.</summary>
		internal static void EndFrame()
		{
			if (s_AutoRelease.Count == 0)
				return;
			var due = new List<KeyCode>();
			foreach (var pair in s_AutoRelease)
				if (pair.Value <= Time.frameCount)
					due.Add(pair.Key);
			foreach (KeyCode key in due)
				Release(key);
		}

		internal static void Reset()
		{
			s_HeldKeys.Clear();
			s_KeyDownFrame.Clear();
			s_KeyUpFrame.Clear();
			s_AutoRelease.Clear();
			s_HeldButtons.Clear();
			s_ButtonDownFrame.Clear();
			s_ButtonUpFrame.Clear();
			s_Axes.Clear();
			s_MousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}
}
