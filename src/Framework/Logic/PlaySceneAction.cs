/*
 * Starts a Stage scene once per enable and skips the scene's Play call when the scene is already
 * in the Play state. Play then returns true once the scene's state is Resolved or Stop. With no
 * scene set, Play returns true at once.
 */
using UnityEngine;
using Framework.Stage;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Play Scene")]
    [AddComponentMenu("")]
    public class PlaySceneAction : LogicAction
    {
        [Inspect]
        [SerializeField]
        private Stage.Stage scene;

        /// <summary>
        /// Reset on each enable, so every run starts the scene again.
        /// </summary>
        private bool playing = false;

        public override void Enable()
        {
            playing = false;
        }

        public override bool Play()
        {
            if (scene == null)
                return true;

            if (!playing)
            {
                if (scene.State != SceneState.Play)
                    scene.Play();

                playing = true;
            }

            return (scene.State == SceneState.Resolved || scene.State == SceneState.Stop);
        }
    }
}
