// Stand-in for UnityEngine.GUI, GUIStyle, GL and Gizmos (Unity engine): immediate-mode drawing that draws nothing.
// GUI controls answer as if untouched: Button false, TextField its text, Toggle and HorizontalSlider their value.
using System;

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

		public static bool Button(Rect position, string text) { return false; }

		public static bool Button(Rect position, string text, GUIStyle style) { return false; }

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
