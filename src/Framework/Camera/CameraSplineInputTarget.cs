/*
 * Moves a point along a spline with the W and S keys, clamped to the spline's total length. The
 * target position is that point plus an offset, and the orientation faces along the spline
 * tangent.
 */
using UnityEngine;

using Framework.Pathing;

namespace Framework.Camera
{
	[AddComponentMenu("")]
	[Descriptor(Name = "Spline Input Target")]
	public class CameraSplineInputTarget : CameraTarget
	{
		[SerializeField]
		private Spline spline;

		[SerializeField]
		private Space space;

		private float position = 0f;

		[SerializeField]
		private float speed = 1f;

		[SerializeField]
		private Vector3 offset = Vector3.zero;

		public override Vector3 GetPosition()
		{
			if (spline == null)
			{
				return Vector3.zero;
			}

			// GetPosition and GetOrientation both read the keys and advance the stored distance,
			// so each call in a frame moves the point again.
			if (Input.GetKey(KeyCode.W))
			{
				position += speed * Time.deltaTime;
			}
			else if (Input.GetKey(KeyCode.S))
			{
				position -= speed * Time.deltaTime;
			}

			float length = spline.TotalLength;
			if (position > length)
			{
				position = length;
			}
			else if (position < 0)
			{
				position = 0;
			}

			Quaternion q = Quaternion.identity;
			if (space == Space.Self)
			{
				q = Quaternion.LookRotation(spline.GetTangeant(position), spline.transform.up);
			}

			return spline.GetPosition(position) + q * offset;
		}

		public override Quaternion GetOrientation()
		{
			if (spline == null)
			{
				return Quaternion.identity;
			}

			if (Input.GetKey(KeyCode.W))
			{
				position += speed * Time.deltaTime;
			}
			else if (Input.GetKey(KeyCode.S))
			{
				position -= speed * Time.deltaTime;
			}

			float length = spline.TotalLength;
			if (position > length)
			{
				position = length;
			}
			else if (position < 0)
			{
				position = 0;
			}

			// Here offset is read as Euler angles layered on the tangent-facing rotation, not as a
			// displacement.
			return Quaternion.Euler(offset) * Quaternion.LookRotation(spline.GetTangeant(position), spline.transform.up);
	
		}
	}
}
