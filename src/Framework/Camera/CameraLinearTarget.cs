using UnityEngine;

namespace Framework.Camera
{
	/// <summary>
	/// The camera linear target is a projection of a target onto a line defined within the scene. It's a special target to be used
	/// for special purpose, it's not a common one. Could be used for a 2D platformer.
	/// </summary>
	[Descriptor(Name = "Linear Target", Description = "The camera stick to a line, projection from the target.")]
	[AddComponentMenu("")]
	public class CameraLinearTarget : CameraTarget
	{
		/// <summary>
		/// The target to project onto the line.
		/// </summary>
		[CreateDerived]
		[Inspect]
		public CameraTarget target;

		[Inspect]
		[CreateDerived]
		public CameraTarget lineReference;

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

		public override Vector3 GetPosition()
		{
			if (target == null || lineReference == null)
			{
				return Vector3.zero;
			}

			// The line reference axis.
			Vector3 lineAxis = lineReference.GetOrientation() * Vector3.forward;
			// lineAxis has unit length because it rotates Vector3.forward, so Project drops the
			// target onto the line through linePosition. Example: a line through the origin along
			// Z maps target (3, 2, 5) to (0, 0, 5).
			Vector3 linePosition = lineReference.GetPosition();

			// Compute the projection of the target onto the prescribed line.
			Vector3 projected = Vector3.Project(target.GetPosition() - linePosition, lineAxis) + linePosition;

			// Adjust for world space.
			if (space == Space.World)
			{
				return projected + offset;
			}

			// Adjust for local space.
			return GetOrientation() * offset + projected;
		}

		/// <summary>
		/// offset is also read here as Euler degrees applied before the line rotation, and the
		/// local-space offset in GetPosition is turned by this result.
		/// </summary>
		public override Quaternion GetOrientation()
		{
			if (lineReference == null)
			{
				return Quaternion.identity;
			}

			return Quaternion.Euler(offset) * lineReference.GetOrientation();
		}
	}
}
