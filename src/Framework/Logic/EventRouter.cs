using System;

using UnityEngine;

namespace Framework.Logic
{
	/// <summary>
	/// Event router. Hands the mouse and trigger messages of its object on as events, so that logic
	/// blocks living elsewhere can listen to them.
	/// </summary>
	[AddComponentMenu("")]
	public class EventRouter : MonoBehaviour
	{
		public event SenderEventHandler MouseUpAsButton;
		public event Action<object, Collider> TriggerStayed;

		private void OnMouseUpAsButton()
		{
			if (MouseUpAsButton != null)
				MouseUpAsButton(this);
		}

		private void OnTriggerStay(Collider other)
		{
			if (TriggerStayed != null)
				TriggerStayed(this, other);
		}
	}
}
