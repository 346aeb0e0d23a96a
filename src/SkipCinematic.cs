using UnityEngine;
using Framework;

/// <summary>
/// Fires the Skip trigger when the cinematic state sees a mouse or touch press.
/// </summary>
public class SkipCinematic : StateMachineBehaviour {


	// OnStateUpdate is called once per frame
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		if (Input.GetMouseButtonDown (0) )
		{
			animator.SetTrigger ("Skip");
		}
	}
}
