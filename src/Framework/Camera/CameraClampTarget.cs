/*
 * Passes a child target's pose through unchanged except on the axes chosen by the axis mask. Each
 * chosen component is limited to that axis's min and max pair. Position clamps world coordinates,
 * and orientation applies the same bounds to Euler angles. With no child target it returns the
 * zero position and the identity rotation.
 */
using UnityEngine;

namespace Framework.Camera
{
	[Descriptor(Name = "Clamp Target")]
	[AddComponentMenu("")]
	public class CameraClampTarget : CameraTarget
	{
		[CreateDerived]
		[Inspect]
		public CameraTarget target;

		[Enum(true)]
		[Inspect]
		public Axis axis;

		[Inspect("HasX")]
		public float minX;
		
		[Inspect("HasX")]
		public float maxX;

		[Inspect("HasY")]
		public float minY;
		
		[Inspect("HasY")]
		public float maxY;

		[Inspect("HasZ")]
		public float minZ;

		[Inspect("HasZ")]
		public float maxZ;
		
		/// <summary>
		/// These mask tests choose the axes clamped in both GetPosition and GetOrientation.
		/// </summary>
		public bool HasX()
		{
			return (axis & Axis.X) == Axis.X;
		}
		
		public bool HasY()
		{
			return (axis & Axis.Y) == Axis.Y;
		}
		
		public bool HasZ()
		{
			return (axis & Axis.Z) == Axis.Z;
		}
		
		public override Vector3 GetPosition()
		{
			if (target == null)
			{
				return Vector3.zero;
			}

			// The clamp works on a copy, so the child target is not changed.
			Vector3 position = target.GetPosition();

			if (HasX())
			{
				// With minX 0, maxX 10 and x at 12, the result is 10; x at -3 gives 0.
				position.x = Mathf.Clamp(position.x, minX, maxX);
			}

			if (HasY())
			{
				position.y = Mathf.Clamp(position.y, minY, maxY);
			}
			
			if (HasZ())
			{
				position.z = Mathf.Clamp(position.z, minZ, maxZ);
			}

			return position;
		}

		/// <summary>
		/// Reuses the position bounds on Euler angles in degrees, read in the range -180 to 180. A
		/// pitch of -10 arrives as 350 and is read as -10, so bounds of -30 to 30 keep it.
		/// </summary>
		public override Quaternion GetOrientation()
		{
			if (target == null)
			{
				return Quaternion.identity;
			}

			Vector3 euler = target.GetOrientation().eulerAngles;

			if (HasX())
			{
				euler.x = Mathf.Clamp(Mathf.DeltaAngle(0f, euler.x), minX, maxX);
			}

			if (HasY())
			{
				euler.y = Mathf.Clamp(Mathf.DeltaAngle(0f, euler.y), minY, maxY);
			}
			
			if (HasZ())
			{
				euler.z = Mathf.Clamp(Mathf.DeltaAngle(0f, euler.z), minZ, maxZ);
			}

			// Axes outside the mask keep their values in the 0 to 360 form, which Quaternion.Euler
			// reads the same way.
			return Quaternion.Euler(euler);
		}
	}
}
