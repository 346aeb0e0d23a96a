/*
 * Plays the Idle clip by name on this object's Animation component. The clip must be in that
 * component's clip list.
 */
using Framework.Core;
using UnityEngine;

namespace IXSARIA
{
    public class AnimTriggers : MonoBehaviour {
        public AnimationClip Idle;

        public void PlayIdle()
        {
            GetComponent<Animation>().Play(Idle.name);
        }
    } 
}
