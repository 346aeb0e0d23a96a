using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace IXSARIA
{
	/// <summary>
	/// Paged scroller: the content slides so the current item sits at the carousel's centre.
	/// Next, previous and a swipe move one item and raise onValueChange; setting CurrentIndex
	/// moves without raising it. With loop set, the ends wrap around.
	/// </summary>
	public class Carousel : MonoBehaviour, IEndDragHandler
	{
		public event Action<int> onValueChange;

		[SerializeField]
		private RectTransform content = null;
		[SerializeField]
		private float speed = 10f;
		[SerializeField]
		private float swipeThreshold = 50f;

		private RectTransform[] items = new RectTransform[0];
		private int currentIndex;
		private bool loop;

		public int CurrentIndex
		{
			get { return currentIndex; }
			set { currentIndex = value; }
		}

		public void initCarousel(RectTransform[] items, bool loop)
		{
			this.items = items;
			this.loop = loop;
			currentIndex = Mathf.Clamp(currentIndex, 0, Mathf.Max(0, items.Length - 1));
			Snap();
		}

		public int GetSize()
		{
			return items.Length;
		}

		public T GetComponent<T>(int index) where T : Component
		{
			return items[index].GetComponent<T>();
		}

		public void GoToNext()
		{
			Move(1);
		}

		public void GoToPrevious()
		{
			Move(-1);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			float delta = eventData.position.x - eventData.pressPosition.x;
			if (delta < -swipeThreshold)
			{
				GoToNext();
			}
			else if (delta > swipeThreshold)
			{
				GoToPrevious();
			}
		}

		private void Move(int step)
		{
			int index = currentIndex + step;
			if (loop && items.Length > 0)
			{
				index = (index + items.Length) % items.Length;
			}
			ChangeCurrentIndex(index, true);
		}

		/// <summary>
		/// Moves to index (kept inside the items), raising onValueChange when notify is set and the
		/// index changed.
		/// </summary>
		public void ChangeCurrentIndex(int index, bool notify)
		{
			if (items.Length == 0)
			{
				return;
			}

			index = Mathf.Clamp(index, 0, items.Length - 1);
			if (index == currentIndex)
			{
				return;
			}

			currentIndex = index;
			if (notify && onValueChange != null)
			{
				onValueChange(currentIndex);
			}
		}

		private void Update()
		{
			if (content == null || items.Length == 0 || items[currentIndex] == null)
			{
				return;
			}

			Vector3 position = content.localPosition;
			position.x = Mathf.Lerp(position.x, TargetX(), Mathf.Clamp01(speed * Time.unscaledDeltaTime));
			content.localPosition = position;
		}

		protected void Snap()
		{
			if (content == null || items.Length == 0 || items[currentIndex] == null)
			{
				return;
			}

			Vector3 position = content.localPosition;
			position.x = TargetX();
			content.localPosition = position;
		}

		private float TargetX()
		{
			return -items[currentIndex].localPosition.x;
		}
	}
}
