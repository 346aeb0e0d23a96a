/*
 * On entering its animator state, asks the current overridable camera, if one exists, to flash
 * with the configured color and velocity.
 */
using UnityEngine;

public class FlashCamera : StateMachineBehaviour
{
    public Color FlashColor;
    public float FlashVelocity;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(Framework.OverridableCamera.Instance) { Framework.OverridableCamera.Instance.FlashColor(FlashColor, FlashVelocity); }
	}
}
