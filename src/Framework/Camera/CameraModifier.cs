/*
 * Base for steps that take a CameraTransform value and return a changed copy; Init is an optional
 * hook that does nothing by default.
 */
using UnityEngine;

namespace Framework.Camera
{
    public abstract class CameraModifier : Framework.Core.ComponentMonoBehaviour
    {
        public abstract CameraTransform Process(CameraTransform transform);

        public virtual void Init()
        {
        
        }
    }
}
