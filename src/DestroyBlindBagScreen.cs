/*
 * On entering its animator state, closes every open BlindBag view, but only while a BlindBag
 * instance exists.
 */
using IXSARIA;
using UnityEngine;

public class DestroyBlindBagScreen : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(BlindBag.Instance != null)
            Framework.UI.UIManager.CloseAllViewOfType<BlindBag>();
    }
}
