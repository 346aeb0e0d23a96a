/*
 * Follows another camera target by projecting its position onto a spline. It reports the projected
 * point, plus an offset in world or tangent-aligned axes, and the spline's orientation at that
 * point.
 */
using UnityEngine;
using Framework.Pathing;

namespace Framework.Camera
{
    [Descriptor(Name = "Spline Projection Target")]
    [AddComponentMenu("")]
    public class CameraSplineProjectionTarget : CameraTarget
    {
        [SerializeField]
        private Spline spline;

        [CreateDerived, SerializeField]
        private CameraTarget projectionTarget;

        [SerializeField]
        private float pathOffset;

        [SerializeField]
        private Space space;

        [SerializeField]
        private Vector3 offset = Vector3.zero;

        #region Unity Methods
        private void OnDrawGizmos()
        {
            // Both the projected target and the spline are needed; without either, nothing is
            // drawn.
            if (projectionTarget == null || spline == null)
            {
                return;
            }

            Gizmos.color = new Color(0f, 1f, 0.5f, 0.5f);
            Gizmos.DrawSphere(GetPosition(), 0.1f);
        }
        #endregion

        public override Vector3 GetPosition()
        {
            if (projectionTarget == null || spline == null)
            {
                return Vector3.zero;
            }

            float offset;
            // Project returns the point and writes the distance along the spline into the local
            // offset, which shadows the field; the field is reached through this.offset.
            Vector3 position = spline.Project(projectionTarget.GetPosition(), pathOffset, out offset);

            Quaternion q = Quaternion.identity;
            if (space == Space.Self)
            {
                q = Quaternion.LookRotation(spline.GetTangeant(offset), spline.transform.up);
            }

            return position + q * this.offset;
        }

        public override Quaternion GetOrientation()
        {
            if (projectionTarget == null || spline == null)
            {
                return Quaternion.identity;
            }

            float offset;
            // The projection is repeated only to recover the distance; the returned point is
            // discarded.
            spline.Project(projectionTarget.GetPosition(), pathOffset, out offset);

            return Quaternion.Euler(this.offset) * spline.GetOrientation(offset);
        }
    }
}
