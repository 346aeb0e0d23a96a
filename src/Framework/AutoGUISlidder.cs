/*
 * Relays a UI slider's changes to OnValueChanged, passing itself and the current value; AutoGUI
 * sets info and DisplayText so its handler knows which field to write.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;


using TMPro;

namespace Framework
{
	public class AutoGUISlidder : MonoBehaviour
	{
		public Slider Slider;
		public FloatEventHandler OnValueChanged;
		public FieldInfo info;

		[HideInInspector]
		public Text DisplayText;

		public void Start()
		{
			Slider.onValueChanged.AddListener((a) => ValueChangeCheck() );
		}


		private void ValueChangeCheck()
		{
            if (OnValueChanged != null)
            {
                OnValueChanged(this, Slider.value);
            }
		}

	}
}
