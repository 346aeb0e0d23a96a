/*
 * Damps a vector or a rotation toward a goal with Unity's SmoothDamp, and gives each axis its own
 * reach time. Both overloads read and write the same velocity vector, so speed built up by one
 * call carries into the next call of either kind. The rotation overload damps each Euler angle
 * separately and rebuilds the quaternion from the three results.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "Axis Smooth Damper"
    )]
    public class CameraAxisSmoothDamper : CameraDamper
    {
        #region Variables

        /// <summary>
        /// Per-axis speed kept between calls through the ref arguments; SmoothDamp needs it to
        /// continue smoothly from frame to frame.
        /// </summary>
        Vector3 velocity = new Vector3();

        [Inspect]
        [Descriptor(Name = "X Axis Reach Time")]
        public float xReachTime = 0.25f;

        [Inspect]
        [Descriptor(Name = "Y Axis Reach Time")]
        public float yReachTime = 0.25f;

        [Descriptor(Name = "Z Axis Reach Time")]
        [Inspect]
        public float zReachTime = 0.25f;

        #endregion

        #region Functions

        public override Vector3 Process(Vector3 from, Vector3 to, float delta)
        {
            // float.MaxValue leaves the speed uncapped, and delta comes from the caller rather
            // than from Time.
            float x = Mathf.SmoothDamp(from.x, to.x, ref velocity.x, xReachTime, float.MaxValue, delta);
            float y = Mathf.SmoothDamp(from.y, to.y, ref velocity.y, yReachTime, float.MaxValue, delta);
            float z = Mathf.SmoothDamp(from.z, to.z, ref velocity.z, zReachTime, float.MaxValue, delta);

            return new Vector3(x, y, z);
        }

        public override Quaternion Process(Quaternion from, Quaternion to, float delta)
        {
            // SmoothDampAngle takes the shorter way round, so going from 350 to 10 degrees moves
            // 20 degrees rather than 340.
            float x = Mathf.SmoothDampAngle(from.eulerAngles.x, to.eulerAngles.x, ref velocity.x, xReachTime, float.MaxValue, delta);
            float y = Mathf.SmoothDampAngle(from.eulerAngles.y, to.eulerAngles.y, ref velocity.y, yReachTime, float.MaxValue, delta);
            float z = Mathf.SmoothDampAngle(from.eulerAngles.z, to.eulerAngles.z, ref velocity.z, zReachTime, float.MaxValue, delta);

            return Quaternion.Euler(x, y, z);
        }

        #endregion
    }
}
