/*
 * Returns a fixed vector as the position and the same vector, read as Euler angles, as the
 * orientation.
 */
using UnityEngine;

namespace Framework.Camera
{
	[Descriptor(Name = "Value Target")]
	[AddComponentMenu("")]
	public class CameraValueTarget : CameraTarget
	{
		[Inspect]
		public Vector3 value;

		public override Vector3 GetPosition()
		{
			return value;
		}

		public override Quaternion GetOrientation()
		{
			return Quaternion.Euler(value);
		}
	}
}
