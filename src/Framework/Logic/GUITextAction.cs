/*
 * Draws an editable single-line text field. It edits a bound String variable, or a private string
 * kept on the component when none is bound. Each Draw passes the current text to GUI.TextField and
 * stores what the field returns back in the same place, so typed characters build up across
 * frames. The UseStyle property decides whether the inspector shows the color or the style.
 * GUI.color is tinted for the draw and restored afterwards.
 */
using UnityEngine;
using Framework.Localization;
using Framework.Variable;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "GUI Text")]
    [AddComponentMenu("")]
    public class GUITextAction : LogicAction
    {
        [SerializeField]
        private VariableBehaviour variableText;
        [SerializeField]
        private Rect position;
        [SerializeField]
        private bool useStyle;
        [SerializeField]
        private Color color = Color.white;
        [SerializeField]
        private GUIStyle style = new GUIStyle();

        [Help("VariableTextType")]
        [Inspect]
        public VariableBehaviour VariableText
        {
            get { return this.variableText; }
            set { this.variableText = value; }
        }

        /// <summary>
        /// Returns an error help when the bound variable is not a String, and null otherwise.
        /// </summary>
        public HelpAttribute VariableTextType()
        {
            if (variableText != null && variableText.Type != VariableType.String)
                return new HelpAttribute(HelpType.Error, "Wrong Variable Type");

            return null;
        }

        [Inspect]
        public Rect Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        [Inspect]
        public bool UseStyle
        {
            get { return this.useStyle; }
            set { this.useStyle = value; }
        }

        [Inspect("UseStyle", false)]
        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        [Inspect("UseStyle", true)]
        [Bypass]
        [CreateDerived]
        [Expandable]
        public GUIStyle Style
        {
            get { return this.style; }
            set { this.style = value; }
        }

        /// <summary>
        /// Holds the text when no String variable is bound. It starts empty, and because it is
        /// private without SerializeField, it is not saved with the component.
        /// </summary>
        private string internalValue = string.Empty;

        public override bool Play()
        {
            return false;
        }

        public override void Draw()
        {
            base.Draw();
            Color oldColor = GUI.color;

            // Reads the Color property, which returns the color field.
            GUI.color = Color;


            string text;
            if (variableText != null && variableText.Type == VariableType.String)
                text = (string)variableText.Value;
            else
                text = internalValue;

            if (useStyle)
                text = GUI.TextField(position, text, style);
            else
                text = GUI.TextField(position, text);

            // Writing back on every Draw is what keeps the edits. GUI.TextField returns the edited
            // text but does not store it.
            if (variableText != null && variableText.Type == VariableType.String)
                variableText.Value = text;
            else
                internalValue = text;

            GUI.color = oldColor;
        }
    }
}
