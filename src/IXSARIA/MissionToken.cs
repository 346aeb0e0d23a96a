/*
 * Collectable that adds its Value to the current mission's collected amount the first time it is
 * collected. It also plays its FX and sound and destroys itself.
 */
using UnityEngine;
using GridBasedRunner;
using Framework.Audio;

namespace IXSARIA
{
    [RequireComponent(typeof(SphereCollider))]
    public class MissionToken : Collectable
    {
        public AudioTag audioToPlayOnCollect;
        public override void Collect()
        {
            if (!isCollected)
            {
                PlayCollectFX();
                AudioManager.Play(audioToPlayOnCollect);
                GameManager.Instance.CurrentMission.AmountCollected += Value;
                Destroy();
            }

            // Called after the branch because the base sets isCollected. Calling it first would
            // make the check above always fail.
            base.Collect();
        }
    }
}
