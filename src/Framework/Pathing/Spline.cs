using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Pathing
{
	/// <summary>
	/// Catmull-Rom path through Nodes, whose positions are local to this transform. Every query
	/// takes a distance along the path; distances outside [0, TotalLength] are clamped to the ends.
	/// </summary>
	public class Spline : MonoBehaviour
	{
		[Serializable]
		public class Node
		{
			public Vector3 Position;
		}

		public List<Node> Nodes = new List<Node>();

		private const int SamplesPerSegment = 16;

		// Arc-length table: curve parameter (segment index + t), local point and distance of each
		// sample. It is rebuilt whenever a node moves.
		private readonly List<float> sampleParams = new List<float>();
		private readonly List<Vector3> samplePoints = new List<Vector3>();
		private readonly List<float> sampleDistances = new List<float>();
		private Vector3[] cachedNodes;

		public float TotalLength
		{
			get
			{
				Refresh();
				return sampleDistances.Count > 0 ? sampleDistances[sampleDistances.Count - 1] : 0f;
			}
		}

		/// <summary>
		/// World position at a distance along the path.
		/// </summary>
		public Vector3 GetPosition(float distance)
		{
			return transform.TransformPoint(GetLocalPosition(distance));
		}

		/// <summary>
		/// Normalised world direction of travel at a distance along the path.
		/// </summary>
		public Vector3 GetTangeant(float distance)
		{
			return transform.TransformDirection(GetLocalTangeant(distance));
		}

		/// <summary>
		/// World rotation facing along the path, rolled to the spline's up axis.
		/// </summary>
		public Quaternion GetOrientation(float distance)
		{
			return Quaternion.LookRotation(GetTangeant(distance), transform.up);
		}

		public Matrix4x4 GetMatrix(float distance)
		{
			return Matrix4x4.TRS(GetPosition(distance), GetOrientation(distance), Vector3.one);
		}

		/// <summary>
		/// Frame at a distance in the spline's own space, for meshes built under this transform.
		/// </summary>
		public Matrix4x4 GetMatrixLocal(float distance)
		{
			return Matrix4x4.TRS(GetLocalPosition(distance), Quaternion.LookRotation(GetLocalTangeant(distance), Vector3.up), Vector3.one);
		}

		/// <summary>
		/// World position at a fraction of the length: 0 is the first node, 1 the last.
		/// </summary>
		public Vector3 Evaluate(float t)
		{
			return GetPosition(t * TotalLength);
		}

		/// <summary>
		/// Finds the distance of the path point nearest to a world position, moves it by pathOffset
		/// and returns the world point there; distance receives the moved, clamped distance.
		/// </summary>
		public Vector3 Project(Vector3 position, float pathOffset, out float distance)
		{
			Refresh();
			distance = 0f;
			float best = float.MaxValue;
			Vector3 previous = Vector3.zero;
			for (int i = 0; i < samplePoints.Count; i++)
			{
				Vector3 point = transform.TransformPoint(samplePoints[i]);
				if (i > 0)
				{
					Vector3 segment = point - previous;
					float lengthSqr = segment.sqrMagnitude;
					float f = lengthSqr > 0f ? Mathf.Clamp01(Vector3.Dot(position - previous, segment) / lengthSqr) : 0f;
					float sqr = (previous + segment * f - position).sqrMagnitude;
					if (sqr < best)
					{
						best = sqr;
						distance = Mathf.Lerp(sampleDistances[i - 1], sampleDistances[i], f);
					}
				}
				previous = point;
			}
			distance = Mathf.Clamp(distance + pathOffset, 0f, TotalLength);
			return GetPosition(distance);
		}

		private Vector3 GetLocalPosition(float distance)
		{
			if (Nodes.Count == 0)
			{
				return Vector3.zero;
			}
			return Point(ParameterAt(distance));
		}

		private Vector3 GetLocalTangeant(float distance)
		{
			Vector3 tangeant = Nodes.Count < 2 ? Vector3.zero : Derivative(ParameterAt(distance));
			if (tangeant.sqrMagnitude < 1e-10f)
			{
				return Vector3.forward;
			}
			return tangeant.normalized;
		}

		/// <summary>
		/// Curve parameter (segment index + t) at a distance, from the arc-length table.
		/// </summary>
		private float ParameterAt(float distance)
		{
			Refresh();
			int count = sampleDistances.Count;
			if (count < 2 || distance <= 0f)
			{
				return 0f;
			}
			if (distance >= sampleDistances[count - 1])
			{
				return sampleParams[count - 1];
			}
			int low = 0;
			int high = count - 1;
			while (high - low > 1)
			{
				int middle = (low + high) / 2;
				if (sampleDistances[middle] <= distance)
				{
					low = middle;
				}
				else
				{
					high = middle;
				}
			}
			float span = sampleDistances[high] - sampleDistances[low];
			float f = span > 0f ? (distance - sampleDistances[low]) / span : 0f;
			return Mathf.Lerp(sampleParams[low], sampleParams[high], f);
		}

		private void ControlPoints(float u, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3, out float t)
		{
			int last = Nodes.Count - 1;
			int i = Mathf.Clamp((int)Mathf.Floor(u), 0, last - 1);
			t = u - i;
			p1 = Nodes[i].Position;
			p2 = Nodes[i + 1].Position;
			// The ends are mirrored so that the curve leaves the first node and reaches the last
			// one heading straight at its neighbour.
			p0 = i > 0 ? Nodes[i - 1].Position : 2f * p1 - p2;
			p3 = i + 2 <= last ? Nodes[i + 2].Position : 2f * p2 - p1;
		}

		private Vector3 Point(float u)
		{
			if (Nodes.Count == 1)
			{
				return Nodes[0].Position;
			}
			Vector3 p0, p1, p2, p3;
			float t;
			ControlPoints(u, out p0, out p1, out p2, out p3, out t);
			return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
		}

		private Vector3 Derivative(float u)
		{
			Vector3 p0, p1, p2, p3;
			float t;
			ControlPoints(u, out p0, out p1, out p2, out p3, out t);
			return 0.5f * ((p2 - p0) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * t) + (3f * p1 - p0 - 3f * p2 + p3) * (3f * t * t));
		}

		private void Refresh()
		{
			if (cachedNodes != null && cachedNodes.Length == Nodes.Count)
			{
				bool same = true;
				for (int i = 0; i < cachedNodes.Length && same; i++)
				{
					same = cachedNodes[i] == Nodes[i].Position;
				}
				if (same)
				{
					return;
				}
			}

			cachedNodes = new Vector3[Nodes.Count];
			for (int i = 0; i < Nodes.Count; i++)
			{
				cachedNodes[i] = Nodes[i].Position;
			}

			sampleParams.Clear();
			samplePoints.Clear();
			sampleDistances.Clear();
			if (Nodes.Count == 0)
			{
				return;
			}

			float total = 0f;
			int samples = Math.Max(Nodes.Count - 1, 0) * SamplesPerSegment;
			for (int s = 0; s <= samples; s++)
			{
				float u = s / (float)SamplesPerSegment;
				Vector3 point = Point(u);
				if (s > 0)
				{
					total += Vector3.Distance(samplePoints[s - 1], point);
				}
				sampleParams.Add(u);
				samplePoints.Add(point);
				sampleDistances.Add(total);
			}
		}
	}
}
