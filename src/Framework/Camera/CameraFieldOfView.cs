/*
 * Base for modifiers that set the field of view in a CameraTransform.
 */
using UnityEngine;

namespace Framework.Camera
{
    public abstract class CameraFieldOfView : CameraModifier
    {
        public abstract override CameraTransform Process(CameraTransform transform);
    }
}
