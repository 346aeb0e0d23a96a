// Stand-in for UnityEngine.UI.LayoutElement, LayoutGroup, HorizontalLayoutGroup, GridLayoutGroup and LayoutRebuilder
// (Unity engine). Layout is output only, so nothing lays out by itself: LayoutGroup gives the protected helpers the
// game's own grid (IXSARIA.JustifiedGridLayoutGroup) builds on, with real results (rectChildren = the active
// RectTransform children, gathered by CalculateLayoutInputHorizontal; GetStartOffset = padding plus the free space
// times the child alignment; SetChildAlongAxis anchors a child to the top-left and places it), and
// LayoutRebuilder.MarkLayoutForRebuild runs the layout groups of that rect at once. Unity's own grid and horizontal
// arrangements are not reproduced (their SetLayout* do nothing).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		[SerializeField] private float m_MinWidth = -1f;
		[SerializeField] private float m_MinHeight = -1f;
		[SerializeField] private float m_PreferredWidth = -1f;
		[SerializeField] private float m_PreferredHeight = -1f;

		protected LayoutElement()
		{
		}

		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment;
		protected DrivenRectTransformTracker m_Tracker;
		private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

		protected LayoutGroup()
		{
		}

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public TextAnchor childAlignment
		{
			get { return m_ChildAlignment; }
			set { m_ChildAlignment = value; }
		}

		protected RectTransform rectTransform => transform as RectTransform;

		protected List<RectTransform> rectChildren => m_RectChildren;

		public virtual void CalculateLayoutInputHorizontal()
		{
			m_RectChildren.Clear();
			Transform parent = transform;
			for (int i = 0; i < parent.childCount; i++)
			{
				RectTransform child = parent.GetChild(i) as RectTransform;
				if (child != null && child.gameObject.activeInHierarchy)
					m_RectChildren.Add(child);
			}
		}

		public abstract void SetLayoutHorizontal();

		public abstract void SetLayoutVertical();

		/// <summary>
		/// Where content of the given size (without padding) starts on an axis (0 = x from the left, 1 = y from the
		/// top): the leading padding plus the free space times the alignment (0 left/upper, 0.5 centre, 1 right/lower).
		/// </summary>
		protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
		{
			float required = requiredSpaceWithoutPadding + (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
			float available = axis == 0 ? rectTransform.rect.width : rectTransform.rect.height;
			return (axis == 0 ? m_Padding.left : m_Padding.top) + (available - required) * AlignmentOnAxis(axis);
		}

		/// <summary>
		/// Anchors the child to the parent's top-left corner on that axis, gives it the size and puts its edge at pos
		/// (measured rightwards for x, downwards for y).
		/// </summary>
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
		{
			if (rect == null)
				return;
			Vector2 anchorMin = rect.anchorMin;
			Vector2 anchorMax = rect.anchorMax;
			Vector2 sizeDelta = rect.sizeDelta;
			Vector2 anchored = rect.anchoredPosition;
			Vector2 pivot = rect.pivot;
			if (axis == 0)
			{
				anchorMin.x = anchorMax.x = 0f;
				sizeDelta.x = size;
				anchored.x = pos + size * pivot.x;
			}
			else
			{
				anchorMin.y = anchorMax.y = 1f;
				sizeDelta.y = size;
				anchored.y = -pos - size * (1f - pivot.y);
			}
			rect.anchorMin = anchorMin;
			rect.anchorMax = anchorMax;
			rect.sizeDelta = sizeDelta;
			rect.anchoredPosition = anchored;
		}

		// By name, so that only the TextAnchor values the game names need to exist (UpperLeft... LowerRight).
		private float AlignmentOnAxis(int axis)
		{
			string name = m_ChildAlignment.ToString();
			if (axis == 0)
				return name.EndsWith("Center") ? 0.5f : name.EndsWith("Right") ? 1f : 0f;
			return name.StartsWith("Middle") ? 0.5f : name.StartsWith("Lower") ? 1f : 0f;
		}
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
		protected HorizontalLayoutGroup()
		{
		}

		public override void SetLayoutHorizontal()
		{
		}

		public override void SetLayoutVertical()
		{
		}
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner
		{
			UpperLeft = 0,
			UpperRight = 1,
			LowerLeft = 2,
			LowerRight = 3
		}

		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		public enum Constraint
		{
			Flexible = 0,
			FixedColumnCount = 1,
			FixedRowCount = 2
		}

		[SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
		[SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
		[SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
		[SerializeField] protected int m_ConstraintCount = 2;

		protected GridLayoutGroup()
		{
		}

		public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
		public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		public override void SetLayoutHorizontal()
		{
		}

		public override void SetLayoutVertical()
		{
		}
	}

	public static class LayoutRebuilder
	{
		/// <summary>Runs the layout of the groups on that rect now (Unity waits for the next canvas update).</summary>
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			if (rect == null)
				return;
			LayoutGroup[] groups = rect.GetComponents<LayoutGroup>();
			foreach (LayoutGroup group in groups)
			{
				if (!group.IsActive())
					continue;
				group.CalculateLayoutInputHorizontal();
				group.SetLayoutHorizontal();
				group.SetLayoutVertical();
			}
		}
	}
}
