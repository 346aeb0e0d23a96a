/*
 * Plays a tagged sound through the audio manager each time an animator state is entered.
 */
using UnityEngine;
using Framework.Audio;

public class PlaySoundOnAnimatorState : StateMachineBehaviour
{

		public AudioTag audioToPlayOnEnter;
		public bool isMusic;

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Runs on every entry into the state, so re-entering the state plays the sound again.
		AudioManager.Play(audioToPlayOnEnter,isMusic);
	}
}
