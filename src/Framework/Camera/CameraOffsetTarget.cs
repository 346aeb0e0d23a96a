/*
 * Shifts a child target's position by an offset vector, either along world axes or along the
 * child's own axes.
 */
using UnityEngine;

namespace Framework.Camera
{
	[Descriptor(Name = "Offset Target")]
	[AddComponentMenu("")]
	public class CameraOffsetTarget : CameraTarget
	{
		[CreateDerived]
		[Inspect]
		public CameraTarget target;

		[Inspect]
		public Space space;

		[Inspect]
		public Vector3 offset = Vector3.zero;
		
		public override Vector3 GetPosition()
		{
			if (target == null)
			{
				return Vector3.zero;
			}
			
			Quaternion orientation = Quaternion.identity;
			
			// With Self, the offset follows the child's rotation, so (0,0,-5) stays behind it as
			// it turns; with World it is added as it is.
			if (space == Space.Self)
			{
				orientation = target.GetOrientation();
			}

			return target.GetPosition() + orientation * offset;
		}

		public override Quaternion GetOrientation()
		{
			if (target == null)
			{
				return Quaternion.identity;
			}

			// The same offset values are also read as Euler angles in degrees, so a nonzero offset
			// tilts the orientation too.
			return Quaternion.Euler(offset) * target.GetOrientation();
		}
	}
}
