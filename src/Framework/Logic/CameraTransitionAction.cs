/*
 * Hands the configured transition context to the CameraBehaviour on the main camera, completing at
 * once whether or not a camera or behaviour was found.
 */
using UnityEngine;

using Framework.Camera;

namespace Framework.Logic
{
	[DescriptorAttribute(Name="Camera Transition")]
	[UnityEngine.AddComponentMenu("")]
	[AdvancedInspector]
	public class CameraTransitionAction : LogicAction
	{
		[SerializeField]
		[DisplayAsParent]
		[Inspect]
		private CameraTransitionContext context;
	
		public override bool Play ()
		{
			if (UnityEngine.Camera.main == null)
				return true;
			
			CameraBehaviour behaviour = UnityEngine.Camera.main.GetComponent<CameraBehaviour>();
			if (behaviour == null)
				return true;
			
			context.Transition(behaviour);
			return true;
		}

		/// <summary>
		/// Copying is delegated to the context, the only serialized field here.
		/// </summary>
		public override void Copy ()
		{
			context.Copy();
		}
	}
}
