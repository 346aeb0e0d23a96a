/*
 * Sets isKinematic and useGravity to the configured values on the Rigidbody of each referenced
 * object. Entries whose object or Rigidbody is missing are skipped, and Play returns true.
 */
using UnityEngine;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Set RigidBody")]
    [AddComponentMenu("")]
    public class RigidBodyAction : LogicAction
    {
        [Inspect]
        [SerializeField]
        private LogicReference[] rigidBodies;

        [Inspect]
        [SerializeField]
        private bool useGravity;
        [Inspect]
        [SerializeField]
        private bool isKinematic;

        public RigidBodyAction()
        {
        }

        public override bool Play()
        {
            for (int i = 0; i < rigidBodies.Length; ++i)
            {
                GameObject gameObject = (GameObject)rigidBodies[i];
                if (gameObject != null)
                {
                    Rigidbody rigidBody = gameObject.GetComponent<Rigidbody>();
                    // This uses UnityEngine.Object's bool conversion, which is also false for a
                    // destroyed component.
                    if (rigidBody)
                    {
                        rigidBody.isKinematic = isKinematic;
                        rigidBody.useGravity = useGravity;
                    }
                }
            }
            return true;
        }
    }
}
