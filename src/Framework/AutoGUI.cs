/*
 * Builds an editing menu at runtime from the public fields of CurrentObject, one row per field,
 * and keeps those fields in step with the controls. Start creates the options object and calls
 * CreateMenu, which reflects over its fields and instantiates a dropdown for enum fields, a slider
 * for float and int fields, and a toggle for bool fields, each with a name label and a value
 * label. Each control component stores the FieldInfo it edits and raises its OnValueChanged event.
 * The matching handler here writes the new value back into CurrentObject by reflection and
 * refreshes the value label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Framework
{
    public class AutoGUI : MonoBehaviour
    {
        public delegate void FieldinfoEventHandler(FieldInfo fieldInfo, float val);
        /// <summary>
        /// Every change handler below writes into whatever this holds at the time of the change,
        /// not into the object the menu was built from.
        /// </summary>
        public object CurrentObject;

        public GameObject SlidderPrefab;
        public GameObject TogglePrefab;
        public GameObject DropdownPrefab;
        public GameObject LabelPrefab;

        /// <summary>
        /// Spacing is the vertical step between rows; SpacingLabel is each row's x position and
        /// half the offset of its value label.
        /// </summary>
        public float Spacing = 30;
        public float SpacingLabel = 160;

        /// <summary>
        /// Returns the first attribute of type T declared directly on the member, without searching
        /// inherited attributes; when none exists it sets the out value to null and returns false.
        /// </summary>
        public static bool TryGetAttribute<T>(MemberInfo memberInfo, out T customAttribute) where T : System.Attribute
        {
            object obj = memberInfo.GetCustomAttributes(typeof(T), false).FirstOrDefault();
            if (obj == null)
            {
                customAttribute = null;                
                return false;
            }
            customAttribute = (T)obj;
            return true;
        }

		/// <summary>
		/// The menu always edits a fresh OptionManager created here, so the controls start from
		/// that new object's field values.
		/// </summary>
		public void Start()
		{
			CurrentObject = new Core.OptionManager();
			CreateMenu();
		}

        public void CreateMenu()
        {
            var thetype = CurrentObject.GetType();
            // Type.GetFields with no binding flags returns only public fields, so non-public
            // fields get no row.
            FieldInfo[] Fields = thetype.GetFields();
            // Row counter; it advances for every field, including types with no control, so such
            // fields leave an empty gap in the column.
            int i = 0;
            foreach (var field in Fields)
            {
				var codeType=System.Type.GetTypeCode(field.FieldType);
				float xpos = SpacingLabel;
				// Checked before the type code because Type.GetTypeCode on an enum returns its
				// underlying code, usually Int32, which would otherwise send enums to the int
				// slider.
				if(field.FieldType.BaseType==typeof(System.Enum))
				{
                    var go_Dropdown = Instantiate(DropdownPrefab) as GameObject;
					go_Dropdown.transform.parent = transform;
                    go_Dropdown.name = field.Name;
					RangeAttribute minMax=null;
					AutoGUI.TryGetAttribute(field, out minMax);
					var Script_Dropdown = go_Dropdown.GetComponent<AutoGUIDropdown>();
					// Rows stack downward from y = -20 in steps of Spacing: with Spacing 30 the
					// third field (i = 2) sits at y = -80.
					go_Dropdown.transform.localPosition = new Vector3(xpos, -20 + i * -1 * Spacing);
					Script_Dropdown.info = field;
					Script_Dropdown.Dropdown.ClearOptions();
					List<string> names=new List<string>();
					names.AddRange(System.Enum.GetNames(field.FieldType));
					Script_Dropdown.Dropdown.AddOptions(names);
					// Options come from Enum.GetNames and the selection from the field's numeric
					// value, so index and value coincide for enums whose values run 0, 1, 2 in
					// order.
					Script_Dropdown.Dropdown.value=(int)field.GetValue(CurrentObject);
                    // The component adds its UI listener only in its own Start, which Unity calls
                    // after Instantiate returns, so setting the initial value above does not
                    // trigger a write back.
                    Script_Dropdown.OnValueChanged += DropdownChanged;

                    // The name label sits at the control's origin; the value label goes right by
                    // twice SpacingLabel, 320 units with the default 160.
                    var go_Label = Instantiate(LabelPrefab) as GameObject;
                    var script_Label = go_Label.GetComponent<Text>();
                    script_Label.text = field.Name;
                    go_Label.transform.parent = go_Dropdown.transform;
                    go_Label.transform.localPosition = Vector3.left * 0;

                    var go_Display = Instantiate(LabelPrefab) as GameObject;
                    var script_Display = go_Display.GetComponent<Text>();
					script_Display.alignment=TextAnchor.MiddleLeft;
					// The component keeps this Text so the change handlers can update the shown
					// value.
					Script_Dropdown.DisplayText = script_Display;
					script_Display.text=Script_Dropdown.Dropdown.value.ToString();
                    go_Display.transform.parent = go_Dropdown.transform;
                    go_Display.transform.localPosition = Vector3.right * SpacingLabel * 2;
				}
				else
				{
	            	switch (codeType)
	            	{
						case TypeCode.Single:
			                var go_slider = Instantiate(SlidderPrefab) as GameObject;
			                go_slider.transform.parent = transform;
			                go_slider.name = field.Name;
			                RangeAttribute minMax = null;
			                TryGetAttribute(field, out minMax);
			                var js_slider = go_slider.GetComponent<AutoGUISlidder>();
			                go_slider.transform.localPosition = new Vector3(xpos, -20 + i * -1 * Spacing);
			                // Without a RangeAttribute the slider keeps the prefab's own min and
			                // max.
			                if (minMax != null)
			                {
			                    js_slider.Slider.minValue = minMax.min;
			                    js_slider.Slider.maxValue = minMax.max;
			                }
							js_slider.info = field;
			                // Unboxing must match the field's exact type, which is why float and
			                // int fields have separate cases.
			                js_slider.Slider.value = (float)field.GetValue(CurrentObject);
							js_slider.OnValueChanged += slidderChanged;

			                var go_Label = Instantiate(LabelPrefab) as GameObject;
			                var script_Label = go_Label.GetComponent<Text>();
			                script_Label.text = field.Name;
			                go_Label.transform.parent = go_slider.transform;
			                go_Label.transform.localPosition = Vector3.left * 0;

			                var go_Display = Instantiate(LabelPrefab) as GameObject;
			                var script_Display = go_Display.GetComponent<Text>();
							script_Display.alignment=TextAnchor.MiddleLeft;
							js_slider.DisplayText = script_Display;
							script_Display.text=js_slider.Slider.value.ToString();
			                go_Display.transform.parent = go_slider.transform;
			                go_Display.transform.localPosition = Vector3.right * SpacingLabel * 2;
							break;
							
						case TypeCode.Int32:
			                var go_sliderI = Instantiate(SlidderPrefab) as GameObject;
			                go_sliderI.transform.parent = transform;
			                go_sliderI.name = field.Name;
			                RangeAttribute minMaxI = null;
			                TryGetAttribute(field, out minMaxI);
			                var js_sliderI = go_sliderI.GetComponent<AutoGUISlidder>();
			                go_sliderI.transform.localPosition = new Vector3(xpos, -20 + i * -1 * Spacing);
			                if (minMaxI != null)
			                {
			                    js_sliderI.Slider.minValue = minMaxI.min;
			                    js_sliderI.Slider.maxValue = minMaxI.max;
			                }
							js_sliderI.info = field;
			                js_sliderI.Slider.value = (int)field.GetValue(CurrentObject);
							js_sliderI.OnValueChanged += slidderChanged;

			                var go_LabelI = Instantiate(LabelPrefab) as GameObject;
			                var script_LabelI = go_LabelI.GetComponent<Text>();
			                script_LabelI.text = field.Name;
			                go_LabelI.transform.parent = go_sliderI.transform;
			                go_LabelI.transform.localPosition = Vector3.left * SpacingLabel * 0;

			                var go_DisplayI = Instantiate(LabelPrefab) as GameObject;
			                var script_DisplayI = go_DisplayI.GetComponent<Text>();
							script_DisplayI.alignment=TextAnchor.MiddleLeft;
							js_sliderI.DisplayText = script_DisplayI;
							script_DisplayI.text=js_sliderI.Slider.value.ToString();
			                go_DisplayI.transform.parent = go_sliderI.transform;
			                go_DisplayI.transform.localPosition = Vector3.right * SpacingLabel * 2;
							break;
							
						case TypeCode.Boolean:
			                var go_sliderB = Instantiate(TogglePrefab) as GameObject;
			                go_sliderB.transform.parent = transform;
			                go_sliderB.name = field.Name;
							var js_sliderB = go_sliderB.GetComponent<AutoGUIToggle>();
							go_sliderB.transform.localPosition = new Vector3(xpos, -20 + i * -1 * Spacing);

			                js_sliderB.Toggle.isOn = (bool)field.GetValue(CurrentObject);
							js_sliderB.info = field;
							js_sliderB.OnValueChanged += CheckBoxChanged;
			                var go_LabelB = Instantiate(LabelPrefab) as GameObject;
			                var script_LabelB = go_LabelB.GetComponent<Text>();
			                script_LabelB.text = field.Name;
			                go_LabelB.transform.parent = go_sliderB.transform;
			                go_LabelB.transform.localPosition = Vector3.left * SpacingLabel * 0;

			                var go_DisplayB = Instantiate(LabelPrefab) as GameObject;
			                var script_DisplayB = go_DisplayB.GetComponent<Text>();
							script_DisplayB.alignment=TextAnchor.MiddleLeft;
							js_sliderB.DisplayText = script_DisplayB;
							script_DisplayB.text=js_sliderB.Toggle.isOn.ToString();
			                go_DisplayB.transform.parent = go_sliderB.transform;
			                go_DisplayB.transform.localPosition = Vector3.right * SpacingLabel * 2;		
							break;				
	            	}				
				}

                i++;
            }
        }

		#region eventListeners

		/// <summary>
		/// Serves both int and float fields because both use AutoGUISlidder; the slider reports a
		/// float, converted according to the bound field's type code.
		/// </summary>
		void slidderChanged(object s, float e)
		{
			var slidder=(AutoGUISlidder)s;
			var codeType=System.Type.GetTypeCode(slidder.info.FieldType);
			if(codeType==TypeCode.Int32)
			{
				// The cast truncates toward zero: a slider value of 3.7 stores 3 and shows 3.
				slidder.info.SetValue(CurrentObject,(int)e);
				slidder.DisplayText.text=((int)e).ToString();
			}
			else if(codeType==TypeCode.Single)
			{
				slidder.info.SetValue(CurrentObject,e);
				// Format F shows two decimals under the invariant culture, so 0.5 displays as
				// 0.50.
				slidder.DisplayText.text=(e).ToString("F");
			}
		}

		/// <summary>
		/// Writes the toggle state straight into the bound bool field and shows it as True or
		/// False.
		/// </summary>
		void CheckBoxChanged(object s, bool e)
		{
			var toggle=(AutoGUIToggle)s;
			toggle.info.SetValue(CurrentObject,e);
			toggle.DisplayText.text=e.ToString();
		}
		
		/// <summary>
		/// Stores the selected dropdown index into the enum field and shows the index number rather
		/// than the option name.
		/// </summary>
		void DropdownChanged(object s, int e)
		{
			
			var dropdown=(AutoGUIDropdown)s;
			dropdown.info.SetValue(CurrentObject,e);
			dropdown.DisplayText.text=e.ToString();
		}	
		#endregion
    }
}
