/*
 * Condition that draws an immediate-mode GUI button and reports whether the latest Draw saw it
 * clicked. Play only returns what Draw stored, so the result changes only while Draw is being
 * called; Enable resets it to false.
 */
using UnityEngine;

using DebugView;

using Framework.Localization;

namespace Framework.Logic
{
	/// <summary>
	/// GUI button condition.
	/// </summary>
	[AdvancedInspector, AddComponentMenu(""), Descriptor(Name = "GUI Button")]
	public class GUIButtonCondition : LogicCondition
	{
		[Inspect]					public Rect position;
		[Inspect]					public TextID message = new TextID();
		[Inspect]					public bool useStyle = false;

		[Inspect("IsStyle", false)]	public Color color = Color.white;

		[Bypass]
		[CreateDerivedAttribute][Expandable]
		[Inspect("IsStyle", true)]	public GUIStyle style = new GUIStyle();

		private bool pressed = false;

		public bool IsStyle()
		{
			return useStyle;
		}

		public override void Enable()
		{
			pressed = false;
		}

		/// <summary>
		/// Play this instance.
		/// </summary>
		public override bool Play()
		{
			return pressed;
		}

		/// <summary>
		/// Draw this instance.
		/// </summary>
		public override void Draw()
		{
			base.Draw();

			// GUI.color is global to the GUI pass, so it is saved and restored after tinting this
			// one button.
			Color keepColor = GUI.color;
			GUI.color = color;

			if (useStyle)
				pressed = GUI.Button(position, (string)message, style);
			else
				pressed = GUI.Button(position, (string)message);

			GUI.color = keepColor;
		}
	}
}
