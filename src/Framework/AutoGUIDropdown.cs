/*
 * Relays a TextMeshPro dropdown's changes to OnValueChanged, passing itself and the new index;
 * AutoGUI sets info and DisplayText so its handler knows which field to write.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;


using TMPro;

namespace Framework
{
	internal class AutoGUIDropdown : MonoBehaviour
	{
		public TMP_Dropdown Dropdown;
		public IntEventHandler OnValueChanged;
		public FieldInfo info;

		public Text DisplayText;

		public void Start()
		{
			Dropdown.onValueChanged.AddListener((a) => ValueChangeCheck() );
		}


		private void ValueChangeCheck()
		{
            if (OnValueChanged != null)
            {
                OnValueChanged(this, Dropdown.value);
            }
		}

	}
}
