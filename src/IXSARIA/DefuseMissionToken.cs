/*
 * Mission token the runner can take only while sliding or in fly mode. Otherwise it explodes, hits
 * the runner with a Trip, plays the hit sound, spawns the destroy effect and removes itself.
 */
using GridBasedRunner;
using Framework;
using Framework.FX;
using Framework.Audio;
using UnityEngine;
using Framework.Core;

namespace IXSARIA
{
    public class DefuseMissionToken : MissionToken
    {        
        public FXDefinition ExploseFx;
        public AudioTag audioToPlayOnHit;

        public override void Collect()
        {
            if (Runner.Instance.IsSlidding || Runner.Instance.IsFlyModeOn)// the trick is he cannot not slide
            {
                AudioManager.Play(audioToPlayOnCollect);
                // MissionToken.Collect adds Value to the mission and then marks the token
                // collected.
                base.Collect();
            }
            else
            {
                //HitPlayer.
                if (ExploseFx != null)
                {
                    ExploseFx.Spawn(gameObject);
                }
                Runner.Instance.Hit(this, BlockingType.Trip, true);
                AudioManager.Play(audioToPlayOnHit);
                Manager<FXManager>.Instance.DestroyGPI.Spawn(gameObject, 4f);
                Destroy(gameObject);
            }

        }

        protected override void OnTriggerEnter(Collider other)
        {
            // Non-runner colliders stop here, so missiles never reach the base trigger logic.
            // Runner contact is still subject to CanOnlyUseAbilityToCollect in the base.
            if (other.gameObject.GetComponent<Runner>() == null)
            {
                 return;
            }
            base.OnTriggerEnter(other);
        }

    } 
}
