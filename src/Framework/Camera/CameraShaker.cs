/*
 * Base for shake modifiers; it adds nothing beyond requiring Process.
 */
using UnityEngine;

namespace Framework.Camera
{
    public abstract class CameraShaker : CameraModifier
    {
        public abstract override CameraTransform Process(CameraTransform transform);
    }
}
