/*
 * Cross-fades the target's Animator to a named state once, then either completes at once or waits
 * for the transition to finish.
 */
using UnityEngine;

namespace Framework.Logic
{
	[DescriptorAttribute(Name="Cross Fade Animator")]
	[UnityEngine.AddComponentMenu("")]
	[AdvancedInspector]
	public class CrossFadeAnimatorAction : LogicAction
	{
		[SerializeField]
		[Inspect]
		private LogicReference target;
		
		[SerializeField]
		[Inspect]
		private string stateName;
		
		[SerializeField]
		[Inspect]
		private float crossTime = 0.5f;

		[SerializeField]
		[Inspect]
		private bool resolveOnStart;
		
		private bool playing;
		private Animator animator;

		public override void Enable ()
		{
			// playing is reset and the Animator looked up again on each Enable, so every run
			// starts a new fade.
			playing = false;
			
			GameObject root = target;
			if (root == null)
				return;
			
			animator = root.GetComponent<Animator>();
		}

		public override bool Play ()
		{
			if (animator == null || string.IsNullOrEmpty(stateName))
				return true;
			
			if (!playing)
			{
				animator.CrossFade(stateName, crossTime);
				playing = true;
			}
			

			// With resolveOnStart the action completes on the first Play; otherwise it returns
			// false while stateName is still the next state on layer 0, that is, during the
			// transition.
			return (resolveOnStart || !animator.GetNextAnimatorStateInfo(0).IsName(stateName));
		}
	}
}
