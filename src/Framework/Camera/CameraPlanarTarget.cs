using UnityEngine;

namespace Framework.Camera
{
	/// <summary>
	/// The camera plannar target encapsulate an another camera target to apply a processing on the
	/// position of the target in order to make it planar. The plane is use the local orientation / relative
	/// and the position of its own target. You can offset the calculation by applying an additional value
	/// to apply. By default it's Space.World.
	/// </summary>
	[AddComponentMenu("")]
	[Descriptor(Name = "Planar Target", Description = "Projection of a target on a place defined by another target.")]
	public class CameraPlanarTarget : CameraTarget
	{
		/// <summary>
		/// The target to apply the process.
		/// </summary>
		[Inspect]
		[CreateDerived]
		public CameraTarget target;

		/// <summary>
		/// The target base to use to calculate the plane. It used the RELATIVE local orientation to build the plane.
		/// </summary>
		[CreateDerived]
		[Inspect]
		public CameraTarget planeReference;

		/// <summary>
		/// The space to apply the offset.
		/// </summary>
		[Inspect]
		public Space space;

		/// <summary>
		/// The offset to apply to the result projection.
		/// </summary>
		[Inspect]
		public Vector3 offset = Vector3.zero;

		/// <summary>
		/// The ray runs along the plane normal, so the hit is the orthogonal projection. A plane
		/// through (0, 0, 10) facing Z maps target (1, 2, 3) to (1, 2, 10).
		/// </summary>
		public override Vector3 GetPosition()
		{
			if (target == null || planeReference == null)
			{
				return Vector3.zero;
			}

			// Extract the plane normal.
			Vector3 normal = planeReference.GetOrientation() * Vector3.forward;
			
			// Build the reference plane using the normal and the position of the target.
			Plane plane = new Plane(normal, planeReference.GetPosition());

			// Ray to solve
			Ray ray = new Ray(target.GetPosition(), normal);
			
			// Ray to solve (inverted).
			Ray ray2 = new Ray(ray.origin, -ray.direction);
			
			Vector3 result;
			float distance;
			
			// Compute the intersection.
			if (plane.Raycast(ray, out distance))
			{
				result = ray.origin + ray.direction * distance;	
			}

			// Compute the intersection backward
			else if (plane.Raycast(ray2, out distance))
			{
				// Plane.Raycast only reports hits ahead of the ray origin, so a target on the
				// other side of the plane needs the reversed ray.
				result = ray2.origin + ray2.direction * distance;
			}

			else
			{
				// When neither direction reports a hit, the result falls back to the world origin
				// before the offset is applied.
				result = Vector3.zero;
			}
			
			// Adjust for world space.
			if (space == Space.World)
			{
				return result + offset;
			}

			// Adjust for local space.
			return GetOrientation() * offset + result;
		}

		/// <summary>
		/// offset is also read as Euler degrees applied before the plane rotation, and the
		/// local-space offset in GetPosition is turned by this result.
		/// </summary>
		public override Quaternion GetOrientation()
		{
			if (planeReference == null)
			{
				return Quaternion.identity;
			}

			return Quaternion.Euler(offset) * planeReference.GetOrientation();
		}
	}
}
