/*
 * On Start it looks for a direct child named "Street" under the root and takes that child's
 * Spline. It then re-places every direct child of this object by reading its local x, y and z as
 * lateral offset, height and distance along the spline. A gizmo draws a fixed red line in the
 * scene.
 */
using Framework;
using Framework.Pathing;
using UnityEngine;

namespace GridBasedRunner
{
    public class RemapGPILocation : MonoBehaviour
    {
        public Spline spline;

        void Start()
        {
            searchSpline();
        }
        void searchSpline()
        {
            var street = this.transform.root.FindChild("Street");
            spline = street != null ? street.GetComponent<Spline>() : null;
            // If there is no Street object or it has no Spline, the children are left where they
            // are.
            if (spline)
            {
                remapPositions();
            }
        }
        void remapPositions()
        {
            foreach (Transform child in this.transform)
            {
                float x, y, z;
                Vector3 splinePosition;
                Vector3 tangeant;
                Vector3 normalizedTangeant;
                Vector3 binormal;
                Vector3 normal;
                Vector3 newNormal;
                Vector3 lateOffset;
                Quaternion q;
                x = child.localPosition.x;
                y = child.localPosition.y;
                z = child.localPosition.z;
                // The local z value is used as the distance along the spline for position, tangent
                // and orientation alike.
                splinePosition = spline.GetPosition(z);
                tangeant = spline.GetTangeant(z);
                normalizedTangeant = tangeant.normalized;
                q = spline.GetOrientation(z);
                Matrix4x4 worldMat = ExtensionQuaternion.RotationMatrix(q);
                // Column 1 is the orientation's up axis. Crossing it with the tangent gives the
                // sideways axis along which x is applied.
                normal = (Vector3)worldMat.GetColumn(1);
                binormal = Vector3.Cross(normal, normalizedTangeant);
                newNormal = binormal.normalized;
                lateOffset = splinePosition;
                lateOffset += normal * y;
                lateOffset += newNormal * x;
                child.position = lateOffset;
                // Only the facing direction comes from the tangent; the spline's up axis is not
                // passed to the child's rotation.
                child.forward = normalizedTangeant;
            }
        }
        void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            // The line runs from the world origin along forward for 7 * 70 = 490 units.
            Gizmos.DrawLine(Vector3.zero, Vector3.forward * 7 * 70);
        }
    }
}
