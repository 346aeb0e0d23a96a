/*
 * Hits the runner with a Slam each time a collider carrying a Runner component enters its box
 * trigger. There is no once-only guard.
 */
using UnityEngine;

namespace IXSARIA
{
    using GridBasedRunner;

    [RequireComponent(typeof(BoxCollider))]
    public class MovingObstacle : RunnerGPI
    {
        public override void Use()
        {
            Runner.Instance.Hit(this, BlockingType.Slam, true);
        }

        void OnTriggerEnter(Collider other)
        {
            Runner Potential = other.gameObject.GetComponent<Runner>();
            if (Potential != null)
            {
                Use();
            }
        }
    } 
}
