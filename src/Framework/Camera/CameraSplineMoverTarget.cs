/*
 * Advances a point along a spline at a constant speed. It reports the position, shifted by
 * pathOffset along the path plus a world or tangent-aligned offset, and the spline orientation.
 */
using UnityEngine;

using Framework.Pathing;

namespace Framework.Camera
{
	[AddComponentMenu("")]
	[Descriptor(Name = "Spline Mover Target")]
	public class CameraSplineMoverTarget : CameraTarget
	{
		private const float LOOKAT_OFFSET = 0.25f;

		[SerializeField]
		private Spline spline;

		[SerializeField]
		private float pathOffset;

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

			// position is never clamped and grows with each call from either method.
			position += (Time.deltaTime * speed);

			Quaternion q = Quaternion.identity;
			if (space == Space.Self)
			{ q = Quaternion.LookRotation(spline.GetTangeant(position), spline.transform.up); }

			// pathOffset shifts only the sampled point; the Self-space tangent is taken at the
			// unshifted distance.
			return spline.GetPosition(position + pathOffset) + q * offset;
		}

		public override Quaternion GetOrientation()
		{
			if (spline == null)
			{
				return Quaternion.identity;
			}
		
			position += (Time.deltaTime * speed);
			return Quaternion.Euler(offset) * spline.GetOrientation(position);
		}
	}
}
