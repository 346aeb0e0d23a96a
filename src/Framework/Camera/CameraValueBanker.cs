namespace Framework.Camera
{
    using UnityEngine;


    /// <summary>
    /// Value banker.
    /// </summary>
    [AddComponentMenu("")]
    [Descriptor(Name = "Value Banker", Description = "Bank the camera by a fixed value.")]
    public class CameraValueBanker : CameraBanker
    {


        /// <summary>
        ///  Abgle offset
        /// </summary>
        [RangeValue(-180.0f, 180.0f)]
        [Inspect]
        public float angle;


        /// <summary>
        ///   Process the modifier
        /// </summary>
        public override CameraTransform Process(CameraTransform transform)
        {

            // Keeps pitch and yaw and sets roll to the fixed angle, which the inspector holds
            // between -180 and 180 degrees. Any earlier roll is replaced.
            Vector3 Euler = transform.rotation.eulerAngles;

            // Update rotation
            transform.rotation = Quaternion.Euler(Euler.x, Euler.y, angle);

            return transform;
        }

    }

}
