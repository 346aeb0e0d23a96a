/*
 * Value type holding field of view, position and rotation, passed through the modifiers and
 * combined by three weighted operations. Merge blends two whole states, while Add and Remove apply
 * or take back a weighted offset. Being a struct, each method returns a new value and leaves its
 * inputs alone.
 */
using UnityEngine;

namespace Framework.Camera
{
    public struct CameraTransform
    {
        public float fieldOfView;
        public Vector3 position;
        public Quaternion rotation;    

        public CameraTransform(float fieldOfView, Vector3 position, Quaternion rotation)
        {
            this.fieldOfView = fieldOfView;
            this.position = position;
            this.rotation = rotation;
        }

        /// <summary>
        /// Weight 0 gives A and weight 1 gives B; Unity's Lerp and Slerp clamp weights outside 0–1.
        /// </summary>
        public static CameraTransform Merge(CameraTransform transformA, CameraTransform transformB, float weight)
        {
            return new CameraTransform()
            {
                fieldOfView = Mathf.Lerp(transformA.fieldOfView, transformB.fieldOfView, weight),
                position = Vector3.Lerp(transformA.position, transformB.position, weight),
                rotation = Quaternion.Slerp(transformA.rotation, transformB.rotation, weight)
            };
        }

        /// <summary>
        /// The rotation is applied partway from identity, so a 90-degree offset at weight 0.5 turns
        /// the target 45 degrees. A field of view of 60 plus 10 at weight 0.5 gives 65.
        /// </summary>
        public static CameraTransform Add(CameraTransform target, CameraTransform add, float weight)
        {
            return new CameraTransform()
            {
                fieldOfView = target.fieldOfView + (add.fieldOfView * weight),
                position = target.position + (add.position * weight),
                rotation = target.rotation * Quaternion.Slerp(Quaternion.identity, add.rotation, weight)
            };
        }

        /// <summary>
        /// Mirrors Add, so Remove with the same offset and weight brings 65 back to 60 and undoes
        /// the added rotation.
        /// </summary>
        public static CameraTransform Remove(CameraTransform target, CameraTransform remove, float weight)
        {
            return new CameraTransform()
            {
                fieldOfView = target.fieldOfView - (remove.fieldOfView * weight),
                position = target.position - (remove.position * weight),
                rotation = target.rotation * Quaternion.Slerp(Quaternion.identity, Quaternion.Inverse(remove.rotation), weight)
            };
        }
    }
}
