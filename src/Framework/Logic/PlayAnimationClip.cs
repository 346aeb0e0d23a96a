/*
 * Plays an animation clip on a referenced object's legacy Animation component, and Enable adds one
 * if none exists. Enable finds the component and clears playing. The first Play adds and starts
 * the clip. After that, Play reports true once the clip has stopped, or at once when
 * resolveOnStart is set.
 */
using UnityEngine;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Play Animation")]
    [AddComponentMenu("")]
    public class PlayAnimationClip : LogicAction
    {
        [Inspect]
        [SerializeField]
        private LogicReference target;

        [Inspect]
        [SerializeField]
        private AnimationClip clip;
        [Inspect]
        [SerializeField]
        private bool resolveOnStart;

        private bool playing;
        private Animation component;

        public PlayAnimationClip()
        {
        }

        public override void Enable()
        {
            playing = false;

            GameObject gameObject = (GameObject)target;

            if (gameObject == null)
                return;

            component = gameObject.GetComponent<Animation>();
            if (component == null)
                component = gameObject.AddComponent<Animation>();
        }

        public override bool Play()
        {
            // Returns true at once when nothing can play, including when Enable found no target.
            if (clip == null || component == null)
                return true;

            if (!playing)
            {
                component.AddClip(clip, clip.name);
                component.Play(clip.name);
                playing = true;
            }

            return (resolveOnStart) ? true : !component.IsPlaying(clip.name);
        }
    }
}
