// Stand-in for UnityEngine.GUI, GUIStyle, GL and Gizmos (Unity engine): immediate-mode drawing that draws nothing.
// EngineLoop sends OnGUI once a frame (one GUI event a frame) after LateUpdate. A Button answers true in the pass
// after the host pressed its label (EngineLoop.ClickGUI; the first button drawn with it), else false; the other
// controls answer as if untouched: TextField its text, Toggle and HorizontalSlider their value.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyle
	{
	}

	public static class GUI
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public static bool enabled { get; set; } = true;

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		/// <summary>Host side: the label pressed for the next pass, and the button labels drawn in the last pass.</summary>
		internal static string s_Press;
		internal static readonly List<string> s_Buttons = new List<string>();

		public static bool Button(Rect position, string text) { return Answer(text); }

		public static bool Button(Rect position, string text, GUIStyle style) { return Answer(text); }

		private static bool Answer(string text)
		{
			// The label as a player types it: its lines joined by spaces.
			string label = (text ?? "").Replace('\n', ' ');
			s_Buttons.Add(label);
			if (s_Press != label)
				return false;
			s_Press = null;
			return true;
		}

		public static string TextField(Rect position, string text) { return text; }

		public static string TextField(Rect position, string text, int maxLength) { return text; }

		public static string TextField(Rect position, string text, GUIStyle style) { return text; }

		public static bool Toggle(Rect position, bool value, string text) { return value; }

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue,
			GUIStyle slider, GUIStyle thumb)
		{
			return value;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
		}
	}

	public static class GL
	{
		public const int LINES = 1;
		public const int QUADS = 7;

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}

		public static void Color(Color c)
		{
		}

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
		}

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawIcon(Vector3 center, string name, bool allowScaling)
		{
		}

		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
		{
		}
	}
}
