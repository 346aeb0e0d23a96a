/*
 * Draws a toggle with Unity's immediate-mode GUI on each Draw call. The label comes from a String
 * variable or a fixed message. The state is held in a Bool variable or a private field. The
 * inspector callbacks flag a bound variable of the wrong type, and useStyle decides whether the
 * color or the style is shown. Draw reads the text and the value, draws the toggle, writes the
 * result back to where it read it from, and restores GUI.color.
 */
using UnityEngine;
using Framework.Variable;
using Framework.Localization;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "GUI Checkbox")]
    [AddComponentMenu("")]
	public class GUICheckboxAction : LogicAction
	{
        [Help("VariableTextType")]
        [Inspect]
        public VariableBehaviour variableText;
        [Inspect("VariableText")]
        public TextID message = new TextID();

        [Help("VariableValueType")]
        [Inspect]
        public VariableBehaviour variableValue;
        /// <summary>
        /// Holds the toggle state when no Bool variable is bound. It is private and has no
        /// SerializeField, so Unity does not save it with the component.
        /// </summary>
        private bool internalValue;

        [Inspect]
        public Rect position;

        [Inspect]
        public bool useStyle;
        [Inspect("IsUsingStyle", false)]
        [SerializeField]
        private Color color = Color.white;
        [Inspect("IsUsingStyle")]
        [Bypass]
        [Expandable]
        [CreateDerived]
        public GUIStyle style = new GUIStyle();

        #region Inspector Callbacks

        public bool IsVariableText() { return (variableText == null); }

        /// <summary>
        /// Returns an error help when the bound variable is not a String. Returns null, so no help
        /// is shown, when no variable is set or its type is right.
        /// </summary>
        public HelpAttribute VariableTextType()
        {
            if (variableText != null && variableText.Type != VariableType.String)
                return new HelpAttribute(HelpType.Error, "Wrong Variable Type");

            return null;
        }

        public HelpAttribute VariableValueType()
        {
            if (variableValue != null && variableValue.Type != VariableType.Bool)
                return new HelpAttribute(HelpType.Error, "Wrong Variable Type");

            return null;
        }

        public bool IsUsingStyle() { return this.useStyle; }

        #endregion


		public override bool Play()
		{
            return false;
		}

        public override void Draw()
        {
            base.Draw();
            // GUI.color is global GUI state. It is saved here and restored at the end so that GUI
            // calls drawn after this one are not tinted.
            Color oldColor = GUI.color;

            GUI.color = color;

            string text;
            if (variableText != null && variableText.Type == VariableType.String)
                text = (string)variableText.Value;
            else
                text = (string)message;

            bool value;
            if (variableValue != null && variableValue.Type == VariableType.Bool)
                value = (bool)variableValue.Value;
            else
                value = internalValue;

            if (useStyle)
                value = GUI.Toggle(position, value, text, style);
            else
                value = GUI.Toggle(position, value, text);

            // This repeats the type test used for reading. A variable of the wrong type is never
            // read or written, and the private field is used in its place.
            if (variableValue != null && variableValue.Type == VariableType.Bool)
                variableValue.Value = value;
            else
                internalValue = value;

            GUI.color = oldColor;
        }
	}
}
