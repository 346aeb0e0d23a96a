/*
 * Base for modifiers that set the camera's position.
 */
using UnityEngine;

namespace Framework.Camera
{
    public abstract class CameraPositioner : CameraModifier
    {
        public abstract override CameraTransform Process(CameraTransform transform);
    }
}
