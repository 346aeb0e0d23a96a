/*
 * Damps by spherical interpolation with a factor of strength × delta, which Unity clamps to 1.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "Slerp Damper"
    )]
    public class CameraSlerpDamper : CameraDamper
    {
        #region Variables

        [Inspect]
        public float strength = 5;

        #endregion

        #region Functions

        public override Vector3 Process(Vector3 from, Vector3 to, float delta)
        {
            // Vector3.Slerp treats both vectors as directions from the origin and blends angle and
            // length, so the path curves around the origin rather than running straight.
            return Vector3.Slerp(from, to, strength * delta);
        }

        public override Quaternion Process(Quaternion from, Quaternion to, float delta)
        {
            return Quaternion.Slerp(from, to, strength * delta);
        }

        #endregion
    }
}
