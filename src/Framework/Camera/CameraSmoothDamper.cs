/*
 * Damps toward a goal with one reach time for all axes. Vectors use Unity's SmoothDamp, and
 * rotations use SmoothDampAngle on each Euler angle. A single velocity field serves both overloads
 * and persists between calls.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "Smooth Damper"
    )]
    public class CameraSmoothDamper : CameraDamper
    {
        #region Variables

        Vector3 velocity = new Vector3();

        [Inspect]
        public float reachTime = 5;

        #endregion

        #region Functions

        public override Vector3 Process(Vector3 from, Vector3 to, float delta)
        {
            // reachTime is roughly the time taken to reach the goal, and float.MaxValue removes
            // any speed cap.
            return Vector3.SmoothDamp(from, to, ref velocity, reachTime, float.MaxValue, delta);
        }

        public override Quaternion Process(Quaternion from, Quaternion to, float delta)
        {
            // Each angle wraps, so going from 350 to 10 degrees is treated as a 20-degree step.
            float x = Mathf.SmoothDampAngle(from.eulerAngles.x, to.eulerAngles.x, ref velocity.x, reachTime, float.MaxValue, delta);
            float y = Mathf.SmoothDampAngle(from.eulerAngles.y, to.eulerAngles.y, ref velocity.y, reachTime, float.MaxValue, delta);
            float z = Mathf.SmoothDampAngle(from.eulerAngles.z, to.eulerAngles.z, ref velocity.z, reachTime, float.MaxValue, delta);

            return Quaternion.Euler(x, y, z);
        }

        #endregion
    }
}
