using UnityEngine;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Physic Explosion")]
    [AddComponentMenu("")]
    public class PhysicExplosionAction : LogicAction
    {
        [Inspect]
        [SerializeField]
        private LogicReference origin;
        [SerializeField]
        [Inspect]
        private float force;
        [SerializeField]
        [Inspect]
        private float range;

        public override bool Play()
        {
            GameObject gameObject = (GameObject)origin;

            if (gameObject == null)
                return true;

            Vector3 position =  gameObject.transform.position;
            // OverlapSphere returns colliders only, so rigidbodies are looked up on each
            // collider's own object.
            Collider[] colliders  = UnityEngine.Physics.OverlapSphere(position, range);

            foreach (Collider collider in colliders)
            {
                Rigidbody[] rigidbodies = collider.GetComponents<Rigidbody>();
                // A body with several colliders in range is pushed once per collider, which
                // multiplies the force.
                foreach (Rigidbody rigidbody in rigidbodies)
                {
                    rigidbody.AddExplosionForce(force, position, range);
                }
            }

            return true;
        }
    }
}
