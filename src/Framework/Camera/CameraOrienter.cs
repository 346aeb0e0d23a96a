/*
 * Base for modifiers that set the camera's rotation.
 */
using UnityEngine;

namespace Framework.Camera
{
    public abstract class CameraOrienter : CameraModifier
    {
        public abstract override CameraTransform Process(CameraTransform transform);
    }
}
