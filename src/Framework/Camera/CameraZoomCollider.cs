/*
 * Pulls the camera in toward a target when something on the masked layers lies between them. A ray
 * is cast from the target toward the camera, no longer than the distance between them. On a hit,
 * the camera is placed offset units short of the hit point along that ray.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "Zoom Collider",
        Description = "A collider that zoom towards a target when a collision is in between"
    )]
    public class CameraZoomCollider : CameraCollider
    {
        #region Variables

        [CreateDerived]
        [Inspect]
        public CameraTarget target;

        [Inspect]
        public float offset;

        [Inspect]
        public LayerMask mask;

        #endregion

        #region Functions

        public override CameraTransform Process(CameraTransform transform)
        {
            if (target == null)
            {
                return transform;
            }

            Vector3 targetPosition = target.GetPosition();
            Vector3 direction = transform.position - targetPosition;
            direction.Normalize();

            Ray ray = new Ray(targetPosition, direction);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, Vector3.Distance(targetPosition, transform.position), mask.value))
            {
                // With the target at the origin, the camera at (0,0,10), a hit at 6 and an offset
                // of 0.5, the camera ends up at (0,0,5.5).
                transform.position = (hit.distance - offset) * direction + targetPosition;
            }

            return transform;
        }

        #endregion
    }
}
