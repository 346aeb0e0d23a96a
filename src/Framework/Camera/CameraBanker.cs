namespace Framework.Camera
{
    using UnityEngine;


    /// <summary>
    ///  Base class for all the banker modifiers.
    /// </summary>
    public abstract class CameraBanker : CameraModifier
    {


        /// <summary>
        ///  Process the modifier
        /// </summary>
        public abstract override CameraTransform Process(CameraTransform transform);
    }

}
