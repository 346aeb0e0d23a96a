/*
 * Sets the active state of each referenced GameObject to the activate flag, skipping references
 * that resolve to null, and reports completion on the first Play.
 */
using UnityEngine;

namespace Framework.Logic
{
	[DescriptorAttribute(Name="Activate GameObject")]
	[UnityEngine.AddComponentMenu("")]
	[AdvancedInspector]
	public class ActivateAction : LogicAction
	{
		[SerializeField]
		[Inspect]
		private LogicReference[] targets;
		
		[SerializeField]
		[Inspect]
		private bool activate = true;
		
		public override bool Play ()
		{
			foreach (LogicReference r in targets)
			{
				GameObject o = r;
				if (o == null)
					continue;
		
				o.SetActive(activate);
			}

			return true;
		}
	}
}
