using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace IXSARIA
{
	/// <summary>
	/// Tap-anywhere prompt: while it is on, a tap on it calls onTap (wired in the prefab, e.g. to
	/// OnContinue or OnObjectiveViewed); while it is off, taps are ignored and its prompt is hidden.
	/// </summary>
	public class TapToContinue : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField]
		private GameObject prompt = null;

		[SerializeField]
		private UnityEvent onTap = new UnityEvent();

		private bool isOn;

		public void ToggleTapToContinue(bool on)
		{
			isOn = on;
			if (prompt != null)
			{
				prompt.SetActive(on);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isOn)
			{
				onTap.Invoke();
			}
		}
	}
}
