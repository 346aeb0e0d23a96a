/*
 * Pans the camera across a plane while the mouse sits within edgeSize pixels of a screen edge. It
 * builds up an offset that is rotated by one target's orientation and added to another target's
 * position.
 */
using UnityEngine;

namespace Framework.Camera
{
    [Descriptor(Name = "Pan Positioner", Description = "A camera controlled by mouse near edges of screen.")]
    [AddComponentMenu("")]
    public class CameraPanPositioner : CameraPositioner
    {
        [Inspect, CreateDerived]
        public CameraTarget planarPosition;
        [Inspect, CreateDerived]
        public CameraTarget planarDirection;

        /// <summary>
        /// Kept between frames; only x and y change, so z stays zero.
        /// </summary>
        private Vector3 offset = Vector3.zero;

        [Inspect]
        public float edgeSize = 50;
        [Inspect]
        public float speed = 1;

        public override CameraTransform Process(CameraTransform transform)
        {
            if (planarPosition == null || planarDirection == null)
            {
                return transform;
            }

            Vector3 position = Input.mousePosition;

            if (position.x < edgeSize)
            {
                // Pan speed scales with how deep the cursor is in the band: with edgeSize 50, a
                // cursor at x = 10 moves at (50 - 10) / 50 = 0.8 of speed per second.
                offset.x -= (edgeSize - position.x) / edgeSize * speed * Time.deltaTime;
            }

            if (position.y < edgeSize)
            {
                offset.y -= (edgeSize - position.y) / edgeSize * speed * Time.deltaTime;
            }

            float limit = Screen.width - edgeSize;
            if (position.x > limit)
            {
                offset.x += (position.x - limit) / edgeSize * speed * Time.deltaTime;
            }

            limit = Screen.height - edgeSize;
            if (position.y > Screen.height - edgeSize)
            {
                offset.y += (position.y - limit) / edgeSize * speed * Time.deltaTime;
            }

            transform.position = planarDirection.GetOrientation() * offset + planarPosition.GetPosition();

            return transform;
        }
    }
}
