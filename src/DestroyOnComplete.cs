/*
 * Destroys the animator's whole game object when this state is exited.
 */
using UnityEngine;

public class DestroyOnComplete : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.gameObject);
    }
}
