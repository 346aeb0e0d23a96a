/*
 * Aims the camera at a target from the position the transform already holds, then applies an extra
 * Euler offset; a null target leaves the transform unchanged.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "Look At Orienter",
        Description = "Simply look at a target."
    )]
    public class CameraLookAtOrienter : CameraOrienter
    {
        #region Variables

        [CreateDerived]
        [Inspect]
        public CameraTarget target;

        [Inspect]
        public Vector3 eulerOffset = new Vector3();

        #endregion

        #region Functions

        public override CameraTransform Process(CameraTransform transform)
        {
            if (target != null)
            {
                // The offset is multiplied on the left, so it rotates about world axes rather than
                // about the camera's own axes.
                transform.rotation = Quaternion.Euler(eulerOffset) * Quaternion.LookRotation(target.GetPosition() - transform.position, Vector3.up);
            }

            return transform;
        }

        #endregion
    }
}
