// Stand-in for UnityEngine.UI.Navigation, Selectable, Button, Toggle and Slider (Unity engine). Real behaviour for
// what the game observes: Button.OnPointerClick invokes onClick when the button is active and interactable, a click
// flips a Toggle, Toggle.isOn and Slider.value raise onValueChanged when they change, Slider.value stays within
// minValue..maxValue. Visual transitions (colour tints, sprite swaps) are not modelled.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		/// <summary>The game only names the type; these are the values a prefab may set (Automatic is the default).</summary>
		public enum Mode
		{
			None = 0,
			/// <summary>
			/// Unity also has Horizontal, Vertical and Explicit; this stub has only these two.
			/// </summary>
			Automatic = 3
		}

		[SerializeField] private Mode m_Mode;
		[SerializeField] private Selectable m_SelectOnUp;
		[SerializeField] private Selectable m_SelectOnDown;
		[SerializeField] private Selectable m_SelectOnLeft;
		[SerializeField] private Selectable m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Graphic m_TargetGraphic;

		protected Selectable()
		{
		}

		public Navigation navigation
		{
			get { return m_Navigation; }
			set { m_Navigation = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		/// <summary>
		/// Unity also checks parent CanvasGroups here; this stub reads only the flag.
		/// </summary>
		public virtual bool IsInteractable() => m_Interactable;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		protected Button()
		{
		}

		public ButtonClickedEvent onClick => m_OnClick;

		/// <summary>
		/// Unity's Button also fires onClick on a submit event; this stub handles pointer clicks
		/// only.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] private bool m_IsOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		protected Toggle()
		{
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				// Unity's Toggle also notifies its ToggleGroup; this stub has no group.
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] protected float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		protected Slider()
		{
		}

		public SliderEvent onValueChanged => m_OnValueChanged;

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value); }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value); }
		}

		public virtual float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		private void Set(float input)
		{
			// Unity also rounds the value here when wholeNumbers is set; this stub has no such
			// option.
			float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == clamped)
				return;
			m_Value = clamped;
			m_OnValueChanged.Invoke(clamped);
		}
	}
}
