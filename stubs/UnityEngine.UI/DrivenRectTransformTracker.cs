// Stand-in for UnityEngine.DrivenRectTransformTracker (Unity engine): marks RectTransform properties as driven by a
// layout component for the editor. Editor-only bookkeeping, so Add does nothing. Used by LayoutGroup.m_Tracker only.
namespace UnityEngine
{
	public struct DrivenRectTransformTracker
	{
		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
		{
		}
	}
}
