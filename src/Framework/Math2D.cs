using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Plane geometry on the x and y of Vector3 (z is ignored).
	/// </summary>
	public static class Math2D
	{
		/// <summary>
		/// True when p lies inside the triangle abc or on one of its edges, whatever the winding.
		/// </summary>
		public static bool PointTriangleIntersection(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
			float d1 = Side(p, a, b);
			float d2 = Side(p, b, c);
			float d3 = Side(p, c, a);
			bool hasNegative = d1 < 0f || d2 < 0f || d3 < 0f;
			bool hasPositive = d1 > 0f || d2 > 0f || d3 > 0f;
			return !(hasNegative && hasPositive);
		}

		private static float Side(Vector3 p, Vector3 a, Vector3 b)
		{
			return (p.x - b.x) * (a.y - b.y) - (a.x - b.x) * (p.y - b.y);
		}
	}
}
