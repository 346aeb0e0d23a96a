// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): the hierarchy node of a GameObject. Local
// position/rotation/scale are stored; world values are computed from the parent chain (localToWorldMatrix is the
// product of the TRS matrices). Enumerating a Transform yields its children. RectTransform keeps the UI layout
// values as plain data; its rect is sized from sizeDelta around the pivot.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		protected internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>The world scale, ignoring the skew a rotated non-uniformly scaled parent would add.</summary>
		internal Vector3 lossyScale
		{
			get
			{
				if ((object)m_Parent == null)
					return m_LocalScale;
				Vector3 p = m_Parent.lossyScale;
				return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
			}
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value, Vector3.up); }
		}

		/// <summary>
		/// Read-only here; Unity's up also has a setter that turns the transform so its up axis
		/// points along the given vector.
		/// </summary>
		public Vector3 up => rotation * Vector3.up;

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return (object)m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount => m_Children.Count;

		/// <summary>
		/// An index out of range throws List's ArgumentOutOfRangeException here, where Unity throws
		/// a UnityException.
		/// </summary>
		public Transform GetChild(int index) => m_Children[index];

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent != null && parent.m_Destroyed)
				parent = null;
			if ((object)parent == (object)m_Parent)
				return;
			for (Transform t = parent; (object)t != null; t = t.m_Parent)
				if ((object)t == this)
				{
					Debug.LogError("Cannot make '" + name + "' a child of its own descendant '" + parent.name + "'.");
					return;
				}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasKept = root.m_GameObject.m_DontDestroy;
			if ((object)m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if ((object)parent != null)
				parent.m_Children.Add(this);
			m_GameObject.m_DontDestroy = (object)parent == null && wasKept;
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				if ((object)parent == null)
					m_LocalScale = worldScale;
				else
				{
					Vector3 p = parent.lossyScale;
					m_LocalScale = new Vector3(Divide(worldScale.x, p.x), Divide(worldScale.y, p.y), Divide(worldScale.z, p.z));
				}
			}
			if (m_GameObject.m_Registered)
				Lifecycle.RefreshActivation(m_GameObject);
			else
				m_GameObject.m_ActiveInHierarchy = m_GameObject.m_ActiveSelf && ((object)parent == null || parent.m_GameObject.m_ActiveInHierarchy);
		}

		private static float Divide(float a, float b) => b == 0f ? a : a / b;

		/// <summary>A child by name, or by path "a/b" (each step among direct children), active or not.</summary>
		public Transform Find(string name)
		{
			if (name == null)
				return null;
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in current.m_Children)
					if (child.m_GameObject.m_Name == part)
					{
						next = child;
						break;
					}
				if ((object)next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) => Find(name);

		public Vector3 TransformPoint(Vector3 position) => localToWorldMatrix.MultiplyPoint3x4(position);

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * q;
			else
				rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 1e-10f)
				rotation = Quaternion.LookRotation(direction, Vector3.up);
		}

		/// <summary>
		/// Enumerates a copy of the child list taken when the loop starts, so children reparented
		/// or added during the loop do not change what is visited; Unity walks the live children by
		/// index.
		/// </summary>
		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_AnchoredPosition = new Vector2(0f, 0f);
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { m_AnchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { m_AnchorMax = value; }
		}

		public Vector2 anchoredPosition
		{
			get { return m_AnchoredPosition; }
			set { m_AnchoredPosition = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { m_Pivot = value; }
		}

		/// <summary>The lower-left corner: anchoredPosition - sizeDelta * pivot.</summary>
		public Vector2 offsetMin
		{
			get { return new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
			set
			{
				Vector2 current = offsetMin;
				float dx = value.x - current.x, dy = value.y - current.y;
				m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
				m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * (1f - m_Pivot.x), m_AnchoredPosition.y + dy * (1f - m_Pivot.y));
			}
		}

		/// <summary>The upper-right corner: anchoredPosition + sizeDelta * (1 - pivot).</summary>
		public Vector2 offsetMax
		{
			get { return new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
			set
			{
				Vector2 current = offsetMax;
				float dx = value.x - current.x, dy = value.y - current.y;
				m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
				m_AnchoredPosition = new Vector2(m_AnchoredPosition.x + dx * m_Pivot.x, m_AnchoredPosition.y + dy * m_Pivot.y);
			}
		}

		/// <summary>
		/// Anchors play no part here: the size is sizeDelta alone, whereas in Unity anchors set
		/// apart add the parent's size between them to the rect.
		/// </summary>
		public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
	}
}
