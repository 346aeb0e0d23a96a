/*
 * Holds a localized message and a debug type for the inspector; Play completes at once without
 * reading either field.
 */
using UnityEngine;
using Framework.Localization;

namespace Framework.Logic
{
	[DescriptorAttribute(Name="Debug Message")]
	[UnityEngine.AddComponentMenu("")]
	[AdvancedInspector]
	public class DebugMessageAction : LogicAction
	{
		[SerializeField]
		[Inspect]
		private TextID message;

		[SerializeField]
		[Inspect]
		private DebugType type;
		
		public override bool Play ()
		{
			return true;
		}
	}
}
