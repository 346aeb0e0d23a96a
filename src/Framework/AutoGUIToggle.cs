/*
 * Relays a UI toggle's changes to OnValueChanged, passing itself and its isOn state; AutoGUI sets
 * info and DisplayText so its handler knows which field to write.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;


using TMPro;

namespace Framework
{
	internal class AutoGUIToggle : MonoBehaviour
	{
		public Toggle Toggle;
		public BoolEventHandler OnValueChanged;
		public FieldInfo info;

		public Text DisplayText;

		public void Start()
		{
			Toggle.onValueChanged.AddListener((a) => ValueChangeCheck() );
		}


		private void ValueChangeCheck()
		{
            if (OnValueChanged != null)
            {
                OnValueChanged(this, Toggle.isOn);
            }
		}

	}
}
