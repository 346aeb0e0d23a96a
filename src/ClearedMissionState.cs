/*
 * When its animator state is entered, hides the boss progress bar, marks the current mission
 * cleared, then turns off all HUD elements.
 */
using UnityEngine;

public class ClearedMissionState : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        IXSARIA.IngameHudScreen.Instance.BossProgressBar.gameObject.SetActive(false);
        IXSARIA.GameManager.Instance.CurrentMission.MissionCleared();
        IXSARIA.IngameHudScreen.Instance.SetAllOff();
    }
}
