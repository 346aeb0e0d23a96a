using UnityEngine;
using Framework.Audio;

public class ChapterCinematicEnded : StateMachineBehaviour 
{
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        // Menu music starts before the cinematic is torn down.
        AudioManager.Play(AudioTag.MUSIC_MENU, true);
        // Destroys the animator's parent, so the whole cinematic root goes, not just the animated
        // child.
        Destroy(animator.transform.parent.gameObject);
	}
}
