/*
 * Moves the camera to the target's position on each call and leaves rotation and field of view as
 * they were.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "Fixed Positioner",
        Description = "Simply follow a target."
    )]
    public class CameraFixedPositioner : CameraPositioner
    {
        #region Variables

        [Inspect]
        [CreateDerived]
        public CameraTarget target;

        #endregion

        #region Functions

        public override CameraTransform Process(CameraTransform transform)
        {
            // With no target, the transform is returned untouched.
            if (target != null)
            {
                transform.position = target.GetPosition();
            }

            return transform;
        }

        #endregion
    }
}
