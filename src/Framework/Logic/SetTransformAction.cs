/*
 * Places the object from reference at a world position and rotation. When destination yields an
 * object, the position and rotation are instead taken relative to the destination. setPosition and
 * setRotation choose which parts are applied, and the inspector shows each value only while its
 * flag is on. Play returns true, including when reference yields no object.
 */
using UnityEngine;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Set Transform")]
    [AddComponentMenu("")]
    public class SetTransformAction : LogicAction
    {
        [Inspect]
        [SerializeField]
        private LogicReference reference;
        [Inspect]
        [SerializeField]
        private LogicReference destination;

        [Inspect("IsPosition")]
        [SerializeField]
        private Vector3 position;
        [Inspect]
        [SerializeField]
        private bool setRotation;
        [Inspect("IsRotation")]
        [SerializeField]
        private Quaternion rotation;
        [Inspect]
        [SerializeField]
        private bool setPosition = true;

        public SetTransformAction()
        {
        }

        private bool IsPosition() { return this.setPosition; }
        private bool IsRotation() { return this.setRotation; }

        public override bool Play()
        {
            GameObject relative = (GameObject)reference;
            GameObject gameObject = (GameObject)destination;

            if (!relative)
                return true;

            if (!gameObject)
            {
                if (setPosition)
                    relative.transform.position = position;

                if (setRotation)
                    relative.transform.rotation = rotation;
            }
            else
            {
                // Example: a destination at (10,0,0) with no rotation or scaling, and a position
                // of (0,2,0), puts the object at (10,2,0). The rotation value is applied after the
                // destination's own rotation.
                if (setPosition)
                    relative.transform.position = gameObject.transform.TransformPoint(position);

                if (setRotation)
                    relative.transform.rotation = gameObject.transform.rotation * rotation;
            }

            return true;
        }
    }
}
