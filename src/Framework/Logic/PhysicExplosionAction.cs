using System.Collections.Generic;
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
            // OverlapSphere returns colliders only, so each collider's body is looked up on its
            // object or a parent, as a body owns the colliders of its children.
            Collider[] colliders  = UnityEngine.Physics.OverlapSphere(position, range);
            List<Rigidbody> pushed = new List<Rigidbody>();

            foreach (Collider collider in colliders)
            {
                Rigidbody rigidbody = collider.GetComponentInParent<Rigidbody>();
                // A body with several colliders in range is pushed once.
                if (rigidbody != null && !pushed.Contains(rigidbody))
                {
                    pushed.Add(rigidbody);
                    rigidbody.AddExplosionForce(force, position, range);
                }
            }

            return true;
        }
    }
}
