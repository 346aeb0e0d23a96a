namespace Framework.Camera
{
    using UnityEngine;


    /// <summary>
    ///  Camera collider.
    /// </summary>
    public abstract class CameraCollider : CameraModifier
    {

        /// <summary>
        ///  Process the modifier
        /// </summary>
        public abstract override CameraTransform Process(CameraTransform transform);

    }
}
