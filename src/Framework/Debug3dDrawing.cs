using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Debug shapes drawn with Debug.DrawLine.
	/// </summary>
	public static class Debug3dDrawing
	{
		/// <summary>
		/// Draws the sphere as three circles, one around each axis, of the given number of segments.
		/// </summary>
		public static void DrawSphere(Vector3 center, float radius, int segments, Color color)
		{
			if (segments < 3)
				segments = 3;
			float step = 2f * Mathf.PI / segments;
			for (int i = 0; i < segments; i++)
			{
				float a0 = i * step;
				float a1 = (i + 1) * step;
				Vector2 p0 = new Vector2(Mathf.Cos(a0), Mathf.Sin(a0)) * radius;
				Vector2 p1 = new Vector2(Mathf.Cos(a1), Mathf.Sin(a1)) * radius;
				Debug.DrawLine(center + new Vector3(p0.x, p0.y, 0f), center + new Vector3(p1.x, p1.y, 0f), color);
				Debug.DrawLine(center + new Vector3(p0.x, 0f, p0.y), center + new Vector3(p1.x, 0f, p1.y), color);
				Debug.DrawLine(center + new Vector3(0f, p0.x, p0.y), center + new Vector3(0f, p1.x, p1.y), color);
			}
		}
	}
}
