using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace IXSARIA
{
    /// <summary>
    /// Lets a vertical list inside a horizontal scroller, or the reverse, pass each drag to
    /// whichever one it suits.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class StackedScrollerHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        #region Serialized Fields
        [SerializeField]
        public ScrollRect ParentHorizontalScrollBar;
        /// <summary>
        /// Sets which axis the parent scrolls on; a drag along that axis goes to the parent.
        /// </summary>
        [SerializeField]
        private bool isParentHorizontal = true;
        #endregion

        #region Private Fields
        private ScrollRect ChildVerticalScrollBar;
        private float horizontal;
        private float vertical;
        #endregion

        #region Monobehaviour Lifecycle Methods
        void Awake()
        {
            // cache the reference of the game object's on demand scrollbar
            ChildVerticalScrollBar = GetComponent<ScrollRect>();
        }
        #endregion

        #region IBeginDragHandler
        public void OnBeginDrag(PointerEventData eventData)
        {

            // Before entering in the drag, check which is gonna be the direction of the motion
            horizontal = Mathf.Abs(eventData.position.x - eventData.pressPosition.x);
            // The first drag offset from the press point picks the direction; a tie goes to the
            // child.
            vertical = Mathf.Abs(eventData.position.y - eventData.pressPosition.y);

            // If is horizontal, then disable the child on demand scroll bar and "manually" call
            // the begin drag of the parent scroll bar, this way they are "synced"
            if (IsMovingParent())
            {
                // Turns off the scroller that loses the drag so it can't move, and starts the
                // winner by hand.
                ChildVerticalScrollBar.enabled = false;
                ParentHorizontalScrollBar.OnBeginDrag(eventData);
            }
            else // (is vertical) then disable the parent horizontal scroll bar and manually call the begin drag of the on demand scroll bar
            {
                ParentHorizontalScrollBar.enabled = false;
                ChildVerticalScrollBar.OnBeginDrag(eventData);
            }
        }
        #endregion

        #region IEndDragHandler
        public void OnEndDrag(PointerEventData eventData)
        {
            // The one still enabled is the one that won in OnBeginDrag.
            if (ChildVerticalScrollBar.enabled) // If the child on demand scroll bar is enabled now then do the end drag for it!
            {
                ChildVerticalScrollBar.OnEndDrag(eventData);
                // Re-enables the scroller switched off at drag start so the next drag can choose
                // again.
                ParentHorizontalScrollBar.enabled = true;
            }
            else // vice versa.
            {
                ParentHorizontalScrollBar.OnEndDrag(eventData);
                ChildVerticalScrollBar.enabled = true;
            }
        }
        #endregion

        #region IDragHandler
        public void OnDrag(PointerEventData eventData)
        {
            if (ChildVerticalScrollBar.enabled) // If the child on demand scroll bar is enabled now then do the end drag for it!
            {
                ChildVerticalScrollBar.OnDrag(eventData);
            }
            else // vice versa.
            {
                ParentHorizontalScrollBar.OnDrag(eventData);
            }
        }
        #endregion

        private bool IsMovingParent()
        {
            return (isParentHorizontal ? horizontal > vertical : vertical > horizontal);
        }
    }
}
