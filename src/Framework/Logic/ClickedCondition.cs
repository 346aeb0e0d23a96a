/*
 * Condition that turns true once the target EventRouter raises MouseUpAsButton after Enable, and
 * stays true until the next Enable.
 */
using UnityEngine;

namespace Framework.Logic
{
	[DescriptorAttribute(Name="Clicked Condition")]
	[UnityEngine.AddComponentMenu("")]
	public class ClickedCondition : LogicCondition
	{
		[SerializeField]
		[Inspect]
		private EventRouter target;
		
		private bool clicked;
		
		public override void Enable ()
		{
			base.Enable();
			
			clicked = false;
			// Resets and subscribes on each enable; with no target the condition stays false.
			if (target != null)
				target.MouseUpAsButton += Click;
		}
		
		public override void Disable ()
		{
			// Unsubscribing keeps a disabled condition from recording clicks and removes its
			// handler from the router.
			base.Disable();
			
			if (target != null)
				target.MouseUpAsButton -= Click;
		}
		
		public override bool Play ()
		{
			if (target == null)
				return false;
			
			return clicked;
		}
		
		private void Click (object sender)
		{
			clicked = true;
		}
	}
}
