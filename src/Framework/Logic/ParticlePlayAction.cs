/*
 * Starts or stops a particle system each time Play runs, including its child systems through the
 * true argument. With no system set it does nothing, and it returns true in every case.
 */
using UnityEngine;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Particle Play")]
    [AddComponentMenu("")]
    public class ParticlePlayAction : LogicAction
    {
        [SerializeField]
        [Inspect]
        private ParticleSystem system;

        [Inspect]
        [SerializeField]
        private bool play;

        public ParticlePlayAction()
        {
        }

        public override bool Play()
        {
            if (system != null)
            {
                if (play)
                    system.Play(true);
                else
                    system.Stop(true);
            }

            return true;
        }
    }
}
