/*
 * Action that does nothing and completes on its first Play.
 */
using UnityEngine;

namespace Framework.Logic
{
	[DescriptorAttribute(Name="Empty Action")]
	[UnityEngine.AddComponentMenu("")]
	public class EmptyAction : LogicAction
	{
		public override bool Play ()
		{
			return true;
		}
	}
}
