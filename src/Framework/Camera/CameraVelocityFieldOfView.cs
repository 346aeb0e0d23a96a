/*
 * Widens the field of view as the camera moves faster. Each call measures speed from the position
 * stored on the previous call and maps it into 0–1 between the two velocity limits. It then
 * smooth-damps the field of view toward the matching value between the two field-of-view limits.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "Velocity Field of View"
    )]
    public class CameraVelocityFieldOfView : CameraFieldOfView
    {
        #region Variables

        [SerializeField]
        float minVelocity = 0;

        float velocity = 0;

        [RangeValue(0, 360)]
        [Inspect]
        public float minFieldOfView = 60, maxFieldOfView = 90;

        [SerializeField]
        float maxVelocity = 5;

        [RangeValue(0, 4)]
        [Inspect]
        public float smooth = 0.25f;

        Vector3 previous = Vector3.zero;

        #endregion

        #region Properties

        [Inspect]
        public float MinVelocity
        {
            get { return minVelocity; }
            // Clamped between 0 and MaxVelocity, and MaxVelocity is kept at or above MinVelocity,
            // so the range stays ordered.
            set { minVelocity = Mathf.Clamp(value, 0, MaxVelocity); }
        }

        [Inspect]
        public float MaxVelocity
        {
            get { return maxVelocity; }
            set { maxVelocity = Mathf.Clamp(value, MinVelocity, float.MaxValue); }
        }

        #endregion

        #region Functions

        public override CameraTransform Process(CameraTransform transform)
        {
            float speed = Vector3.Magnitude(transform.position - previous) / Time.deltaTime;
            // With limits 0 and 5, a speed of 2.5 gives 0.5, which aims the field of view at 75,
            // halfway between 60 and 90.
            speed = Mathf.Clamp(((speed - MinVelocity) / (MaxVelocity - MinVelocity)), 0, 1);
        
            // velocity holds SmoothDamp's rate between calls, and smooth is the approximate time
            // to settle.
            transform.fieldOfView = Mathf.SmoothDamp(transform.fieldOfView, Mathf.Lerp(minFieldOfView, maxFieldOfView, speed), ref velocity, smooth);

            previous = transform.position;

            return transform;
        }

        #endregion
    }
}
