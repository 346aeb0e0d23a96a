/*
 * Starts a named state on a referenced object's Animator the first time Play runs after Enable.
 * Enable looks up the Animator and clears playing, but adds no Animator. With resolveOnStart set,
 * Play returns true at once. Otherwise it returns true whenever the Animator's next state on layer
 * 0 is not that state name.
 */
using UnityEngine;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Play Animator")]
    [AddComponentMenu("")]
    public class PlayAnimatorAction : LogicAction
    {
        [Inspect]
        [SerializeField]
        private LogicReference target;

        [Inspect]
        [SerializeField]
        private string stateName;
        [Inspect]
        [SerializeField]
        private bool resolveOnStart;

        private bool playing;
        private Animator animator;

        public PlayAnimatorAction()
        {
        }

        public override void Enable()
        {
            playing = false;

            GameObject gameObject = (GameObject)target;

            if (gameObject != null)
                animator = gameObject.GetComponent<Animator>();
        }

        public override bool Play()
        {
            // An empty state name or a missing Animator ends the action at once.
            if (animator == null || string.IsNullOrEmpty(stateName))
                return true;

            if (!playing)
            {
                animator.Play(stateName);
                playing = true;
            }

            return (resolveOnStart) ? true : !animator.GetNextAnimatorStateInfo(0).IsName(stateName);
        }
    }
}
