/*
 * Turns the camera from mouse motion. It keeps a forward vector between calls and rebuilds the
 * rotation from that vector each frame with world up, which drops any roll.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "First Person Orienter"
    )]
    public class CameraFirstPersonOrienter : CameraOrienter
    {
        #region Variables

        Vector3 forward = new Vector3();

        [Inspect]
        public float xAxisSpeed = 5, yAxisSpeed = 5;

        #endregion

        #region Functions

        /// <summary>
        /// Resets the stored forward vector to world forward.
        /// </summary>
        public override void Init()
        {
            forward = Vector3.forward;
        }

        public override CameraTransform Process(CameraTransform transform)
        {
            // Mouse Y becomes pitch about x, negated, and mouse X becomes yaw about y; at speed 5,
            // one unit of Mouse X is 5 degrees.
            Vector3 delta = new Vector3(-(Input.GetAxis("Mouse Y") * yAxisSpeed), Input.GetAxis("Mouse X") * xAxisSpeed, 0);
            delta = transform.rotation * delta;
            forward = Quaternion.Euler(delta) * forward;
            transform.rotation = Quaternion.LookRotation(forward, Vector3.up);

            return transform;
        }

        #endregion
    }
}
