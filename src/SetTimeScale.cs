/*
 * On entering an animator state, sets the time scale at once and passes it with TransitionTime to
 * TimeManager.
 */
using UnityEngine;
using Framework.Core;

public class SetTimeScale : StateMachineBehaviour {

	public float TransitionTime;
	public float TimeSclale = 1;

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Time.timeScale = TimeSclale;
		TimeManager.SetTarget (TimeSclale, TransitionTime);
	}

}
