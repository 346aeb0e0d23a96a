using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// Carousel over a ScrollRect that moves one item per swipe; turning the ScrollRect off holds
	/// it in place.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class SingleMoveCarousel : Carousel
	{
		public override void OnEndDrag(PointerEventData eventData)
		{
			if (!GetComponent<ScrollRect>().enabled)
			{
				return;
			}

			base.OnEndDrag(eventData);
		}

		/// <summary>
		/// Jumps to index at once, without raising onValueChange.
		/// </summary>
		public void ForceImmediateIndex(int index)
		{
			if (GetSize() == 0)
			{
				return;
			}

			CurrentIndex = Mathf.Clamp(index, 0, GetSize() - 1);
			Snap();
		}
	}
}
