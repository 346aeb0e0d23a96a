/*
 * Base for dampers, whose Process overloads take a current value, a goal and the elapsed time and
 * return the next value.
 */
using UnityEngine;

namespace Framework.Camera
{
    public abstract class CameraDamper : Framework.Core.ComponentMonoBehaviour
    {
        public abstract Vector3 Process(Vector3 from, Vector3 to, float delta);
        public abstract Quaternion Process(Quaternion from, Quaternion to, float delta);
    }
}
