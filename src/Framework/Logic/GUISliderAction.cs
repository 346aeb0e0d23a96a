/*
 * Draws a horizontal slider that ranges from minValue to maxValue and is bound to a Float
 * variable. On each Draw the dragged value is written back to that variable. Without a valid Float
 * variable, the slider is drawn disabled at minValue. Draw tints with color, then sets GUI.enabled
 * back to true and restores GUI.color.
 */
using UnityEngine;
using Framework.Variable;

namespace Framework.Logic
{
    [Descriptor(Name = "GUI Slider")]
    [AddComponentMenu("")]
    [AdvancedInspector]
    public class GUISliderAction : LogicAction
    {
        [Inspect]
        [Help("VariableValueType")]
        public VariableBehaviour variableValue;
        [Inspect]
        public float minValue;
        [Inspect]
        public float maxValue;
        [Inspect]
        public Rect position;
        [Inspect]
        public bool useStyle;
        [Inspect("IsUsingStyle", false)]
        public Color color = Color.white;
        [Inspect("IsUsingStyle", true)]
        [Expandable]
        [Bypass]
        [CreateDerived]
        private GUIStyle styleSlider = new GUIStyle();
        [Inspect("IsUsingStyle", true)]
        [Expandable]
        [Bypass]
        [CreateDerived]
        private GUIStyle styleThumb = new GUIStyle();

        /// <summary>
        /// Returns an error help when the bound variable is not a Float, and null when no variable
        /// is set or it is a Float.
        /// </summary>
        public HelpAttribute VariableValueType()
        {
            if (variableValue != null && variableValue.Type != VariableType.Float)
                return new HelpAttribute(HelpType.Error, "Wrong Variable Type");

            return null;
        }

        public bool IsUsingStyle() { return this.useStyle; }

        public override bool Play()
        {
            return false;
        }

        public override void Draw()
        {
            base.Draw();
            Color oldColor = GUI.color;
            GUI.color = this.color;

            // The value starts at minValue, so a slider with no valid variable shows the minimum.
            float value = this.minValue;
            // With no usable Float variable, GUI.enabled is turned off so the slider takes no
            // input. It is set back to true at the end of Draw.
            if (variableValue != null && variableValue.Type == VariableType.Float)
                value = (float)variableValue.Value;
            else
                GUI.enabled = false;

            if (useStyle)
                value = GUI.HorizontalSlider(this.position, value, this.minValue, this.maxValue, this.styleSlider, this.styleThumb);
            else
                value = GUI.HorizontalSlider(this.position, value, this.minValue, this.maxValue);

            // Writes back only to a Float variable, so a wrong-typed variable keeps its value.
            if (variableValue != null && variableValue.Type == VariableType.Float)
                variableValue.Value = value;

            GUI.enabled = true;
            GUI.color = oldColor;
        }
    }
}
