/*
 * Overwrites the field of view with a fixed value and ignores the incoming one; position and
 * rotation pass through unchanged.
 */
using UnityEngine;

namespace Framework.Camera
{
    [AddComponentMenu("")]
    [Descriptor(
        Name = "Fixed Field of View"
    )]
    public class CameraFixedFieldOfView : CameraFieldOfView
    {
        #region Variables

        /// <summary>
        /// The inspector limits this value to 0–360 degrees.
        /// </summary>
        [RangeValue(0, 360)]
        [Inspect]
        public float fieldOfView = 60;

        #endregion

        #region Functions

        public override CameraTransform Process(CameraTransform transform)
        {
            transform.fieldOfView = fieldOfView;

            return transform;
        }

        #endregion
    }
}
