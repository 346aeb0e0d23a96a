namespace Framework.Camera
{
    using UnityEngine;


    /// <summary>
    ///  Reference banker.
    /// </summary>
    [AddComponentMenu("")]
    [Descriptor(Name = "Reference Banker", Description = "Bank the camera by the banking of another object.")]
    public class CameraReferenceBanker : CameraBanker
    {


        /// <summary>
        ///  Object reference to copy the banking
        /// </summary>        
        [CreateDerived]
        [Inspect]
        public CameraTarget target;


        /// <summary>
        ///  Process the modifier
        /// </summary>
        public override CameraTransform Process(CameraTransform transform)
        {

            // With no target, the transform passes through unchanged.
            if (target == null) return transform;

            // Keeps the incoming pitch and yaw and takes only the target's roll (Z), replacing any
            // earlier roll.
            Vector3 Euler = transform.rotation.eulerAngles;

            // Update rotation
            transform.rotation = Quaternion.Euler(Euler.x, Euler.y, target.GetOrientation().eulerAngles.z);

            return transform;
        }
    }

}
