/*
 * Draws a read-only label on each Draw call. It shows a bound String variable's value, or the
 * message when no String variable is bound. Each setting is a private serialized field exposed
 * through an inspected property. The inspector callbacks hide the message while a variable is
 * bound, report a variable of the wrong type, and switch between showing the color and the style.
 * GUI.color is tinted for the draw and restored afterwards.
 */
using UnityEngine;
using Framework.Localization;
using Framework.Variable;

namespace Framework.Logic
{
    [AddComponentMenu("")]
    [AdvancedInspector]
    [Descriptor(Name = "GUI Label")]
    public class GUILabelAction : LogicAction
    {
        [SerializeField]
        private VariableBehaviour variableText;
        [SerializeField]
        private TextID message = new TextID();

        [SerializeField]
        private Rect position;

        [SerializeField]
        private bool useStyle;
        [SerializeField]
        private Color color = Color.white;
        [SerializeField]
        private GUIStyle style = new GUIStyle();

        [Inspect("IsVariableText")]
        public TextID Message { get { return this.message; } set { this.message = value; } }

        /// <summary>
        /// Inspector callback that shows the message only while no variable is bound, even a
        /// variable of the wrong type.
        /// </summary>
        public bool IsVariableText() { return (VariableText == null); }

        [Help("VariableTextType")]
        [Inspect]
        public VariableBehaviour VariableText
        {
            get { return this.variableText; }
            set { this.variableText = value; }
        }

        /// <summary>
        /// Returns an error help for a variable that is not a String, and null otherwise. In the
        /// wrong-type case, Draw falls back to the message.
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


        [Inspect("IsUsingStyle", false)]
        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        [Expandable]
        [Inspect("IsUsingStyle")]
        [CreateDerived]
        [Bypass]
        public GUIStyle Style
        {
            get { return this.style; }
            set { this.style = value; }
        }

        public bool IsUsingStyle() { return this.UseStyle; }

        public override bool Play()
        {
            return false;
        }

        public override void Draw()
        {
            base.Draw();
            Color oldColor = GUI.color;

            GUI.color = this.color;
            string text;
            // A variable of the wrong type is skipped here, so the message is drawn instead of
            // casting that variable's value.
            if (variableText != null && variableText.Type == VariableType.String)
                text = (string)variableText.Value;
            else
                text = (string)message;


            // With useStyle on, the label uses the custom style. Otherwise it uses the current GUI
            // skin's default label style.
            if (this.useStyle)
                GUI.Label(this.position, text, this.style);
            else
                GUI.Label(this.position, text);

            GUI.color = oldColor;
        }
    }
}
