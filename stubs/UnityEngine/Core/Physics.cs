// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, MeshCollider, Rigidbody, RaycastHit and Physics
// (Unity engine). No simulation: at each fixed step a plain overlap test of the enabled box/sphere colliders of
// active scene objects (world-space boxes as axis-aligned bounds, spheres as spheres; a pair needs at least one
// trigger) sends OnTriggerEnter / OnTriggerStay / OnTriggerExit to the MonoBehaviours of both objects. OverlapSphere
// and Raycast query the same shapes. Rigidbody only holds its settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		/// <summary>World axis-aligned bounds and, for a sphere, its world centre and radius.</summary>
		internal virtual bool GetWorldShape(out Vector3 min, out Vector3 max, out Vector3 centre, out float radius)
		{
			min = max = centre = Vector3.zero;
			radius = -1f;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;

		public Vector3 size { get; set; } = Vector3.one;

		internal override bool GetWorldShape(out Vector3 min, out Vector3 max, out Vector3 centre, out float radius)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			centre = m.MultiplyPoint3x4(center);
			float hx = size.x * 0.5f, hy = size.y * 0.5f, hz = size.z * 0.5f;
			var extent = new Vector3(
				Math.Abs(m.m00) * hx + Math.Abs(m.m01) * hy + Math.Abs(m.m02) * hz,
				Math.Abs(m.m10) * hx + Math.Abs(m.m11) * hy + Math.Abs(m.m12) * hz,
				Math.Abs(m.m20) * hx + Math.Abs(m.m21) * hy + Math.Abs(m.m22) * hz);
			min = centre - extent;
			max = centre + extent;
			radius = -1f;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;

		public float radius { get; set; } = 0.5f;

		internal override bool GetWorldShape(out Vector3 min, out Vector3 max, out Vector3 centre, out float worldRadius)
		{
			Transform t = transform;
			centre = t.TransformPoint(center);
			Vector3 s = t.lossyScale;
			worldRadius = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			var extent = new Vector3(worldRadius, worldRadius, worldRadius);
			min = centre - extent;
			max = centre + extent;
			return true;
		}
	}

	/// <summary>
	/// This stub gives a mesh collider no world shape, so it never takes part in overlap tests,
	/// trigger messages or raycasts, unlike Unity, where it collides with its mesh.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }

		public bool useGravity { get; set; } = true;

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
		}
	}

	public struct RaycastHit
	{
		internal float m_Distance;
		internal Vector3 m_Point;
		internal Collider m_Collider;

		public float distance => m_Distance;

		public Vector3 point => m_Point;

		public Collider collider => m_Collider;
	}

	public static class Physics
	{
		private struct Shape
		{
			public Collider Collider;
			public Vector3 Min, Max, Centre;
			public float Radius;
		}

		private static Dictionary<long, KeyValuePair<Collider, Collider>> s_Touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var probe = new Shape { Min = position - new Vector3(radius, radius, radius), Max = position + new Vector3(radius, radius, radius), Centre = position, Radius = radius };
			var hits = new List<Collider>();
			foreach (Shape s in Gather(false))
				if (Overlap(probe, s))
					hits.Add(s.Collider);
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 origin = ray.origin, dir = ray.direction;
			float best = float.PositiveInfinity;
			foreach (Shape s in Gather(false))
			{
				if (((1 << s.Collider.gameObject.layer) & layerMask) == 0)
					continue;
				float d = s.Radius >= 0f ? RaySphere(origin, dir, s.Centre, s.Radius) : RayBox(origin, dir, s.Min, s.Max);
				if (d >= 0f && d <= maxDistance && d < best)
				{
					best = d;
					hitInfo.m_Distance = d;
					hitInfo.m_Point = origin + dir * d;
					hitInfo.m_Collider = s.Collider;
				}
			}
			return !float.IsPositiveInfinity(best);
		}

		/// <summary>One fixed step of trigger bookkeeping (EngineLoop calls it after FixedUpdate).</summary>
		internal static void StepTriggers()
		{
			List<Shape> shapes = Gather(true);
			var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			shapes.Sort((a, b) => a.Min.x != b.Min.x ? a.Min.x.CompareTo(b.Min.x) : a.Collider.m_InstanceID.CompareTo(b.Collider.m_InstanceID));
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape a = shapes[i];
				for (int j = i + 1; j < shapes.Count && shapes[j].Min.x <= a.Max.x; j++)
				{
					Shape b = shapes[j];
					// Any pair with at least one trigger counts here, while Unity sends trigger
					// messages only when at least one of the two objects has a Rigidbody.
					if (!a.Collider.isTrigger && !b.Collider.isTrigger)
						continue;
					if ((object)a.Collider.m_GameObject == b.Collider.m_GameObject || !Overlap(a, b))
						continue;
					Collider first = a.Collider, second = b.Collider;
					if (first.m_InstanceID > second.m_InstanceID)
					{
						first = b.Collider;
						second = a.Collider;
					}
					now[((long)first.m_InstanceID << 32) | (uint)second.m_InstanceID] = new KeyValuePair<Collider, Collider>(first, second);
				}
			}
			Dictionary<long, KeyValuePair<Collider, Collider>> before = s_Touching;
			s_Touching = now;
			foreach (var pair in before)
				if (!now.ContainsKey(pair.Key))
					SendPair(pair.Value, m => m.OnTriggerExit);
			foreach (var pair in now)
				SendPair(pair.Value, before.ContainsKey(pair.Key) ? (Func<MessageTable, Action<object, object>>)(m => m.OnTriggerStay) : m => m.OnTriggerEnter);
		}

		private static void SendPair(KeyValuePair<Collider, Collider> pair, Func<MessageTable, Action<object, object>> select)
		{
			Send(pair.Key, pair.Value, select);
			Send(pair.Value, pair.Key, select);
		}

		private static void Send(Collider to, Collider other, Func<MessageTable, Action<object, object>> select)
		{
			GameObject go = to.m_GameObject;
			if (to.m_Destroyed || go.m_Destroyed || !go.m_ActiveInHierarchy)
				return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour b && !b.m_Destroyed)
					Messages.Send(select(b.Messages), b, other);
		}

		private static List<Shape> Gather(bool forTriggers)
		{
			var shapes = new List<Shape>();
			foreach (Collider c in EngineLoop.s_Colliders)
			{
				if (c.m_Destroyed || !c.enabled || !c.m_GameObject.m_ActiveInHierarchy)
					continue;
				if (c.GetWorldShape(out Vector3 min, out Vector3 max, out Vector3 centre, out float radius))
					shapes.Add(new Shape { Collider = c, Min = min, Max = max, Centre = centre, Radius = radius });
			}
			return shapes;
		}

		private static bool Overlap(Shape a, Shape b)
		{
			if (a.Max.x < b.Min.x || b.Max.x < a.Min.x || a.Max.y < b.Min.y || b.Max.y < a.Min.y || a.Max.z < b.Min.z || b.Max.z < a.Min.z)
				return false;
			if (a.Radius >= 0f && b.Radius >= 0f)
			{
				float r = a.Radius + b.Radius;
				return (a.Centre - b.Centre).sqrMagnitude <= r * r;
			}
			if (a.Radius >= 0f)
				return SphereBox(a.Centre, a.Radius, b.Min, b.Max);
			if (b.Radius >= 0f)
				return SphereBox(b.Centre, b.Radius, a.Min, a.Max);
			return true;
		}

		private static bool SphereBox(Vector3 centre, float radius, Vector3 min, Vector3 max)
		{
			float dx = Math.Max(min.x - centre.x, Math.Max(0f, centre.x - max.x));
			float dy = Math.Max(min.y - centre.y, Math.Max(0f, centre.y - max.y));
			float dz = Math.Max(min.z - centre.z, Math.Max(0f, centre.z - max.z));
			return dx * dx + dy * dy + dz * dz <= radius * radius;
		}

		private static float RaySphere(Vector3 origin, Vector3 dir, Vector3 centre, float radius)
		{
			Vector3 oc = origin - centre;
			float b = oc.x * dir.x + oc.y * dir.y + oc.z * dir.z;
			float c = oc.sqrMagnitude - radius * radius;
			float disc = b * b - c;
			if (disc < 0f)
				return -1f;
			float sq = (float)Math.Sqrt(disc);
			float t = -b - sq;
			if (t < 0f)
				t = -b + sq;
			// A ray that starts inside a sphere hits it at distance 0 in this stub, while Unity's
			// Raycast does not detect a collider that contains the ray origin.
			return t < 0f ? -1f : (c <= 0f ? 0f : t);
		}

		private static float RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max)
		{
			float tMin = 0f, tMax = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = origin[axis], d = dir[axis], lo = min[axis], hi = max[axis];
				if (Math.Abs(d) < 1e-12f)
				{
					if (o < lo || o > hi)
						return -1f;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
				}
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
					return -1f;
			}
			// A ray that starts inside a box gets tMin 0 here, because t1 is negative and tMin
			// starts at 0, so the box is hit at the origin, while Unity ignores colliders that
			// contain the origin.
			return tMin;
		}

		internal static void Clear() => s_Touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();
	}
}
