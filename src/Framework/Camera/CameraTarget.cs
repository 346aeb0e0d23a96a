/*
 * Base for things the camera follows or aims at: subclasses supply a position and an orientation,
 * and Init is an optional hook.
 */
using UnityEngine;

namespace Framework.Camera
{
    public abstract class CameraTarget : Framework.Core.ComponentMonoBehaviour
    {
        public virtual void Init()
        {

        }

        public abstract Vector3 GetPosition();

        public abstract Quaternion GetOrientation();
    }
}
