/*
 * Damps by linear interpolation with a factor of strength × delta.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "Lerp Damper"
    )]
    public class CameraLerpDamper : CameraDamper
    {
        #region Variables

        [Inspect]
        public float strength = 5;

        #endregion

        #region Functions

        public override Vector3 Process(Vector3 from, Vector3 to, float delta)
        {
            // Unity clamps the factor to 1. With strength 5 and delta 0.02, the value moves 10% of
            // the remaining distance, and any delta of 0.2 or more jumps straight to the goal.
            return Vector3.Lerp(from, to, strength * delta);
        }

        public override Quaternion Process(Quaternion from, Quaternion to, float delta)
        {
            return Quaternion.Lerp(from, to, strength * delta);
        }

        #endregion
    }
}
