/*
 * Places the camera on a circle around a target by rotating a fixed offset about an axis at speed
 * degrees per second, starting from startAngle set in Init.
 */
using UnityEngine;

namespace Framework.Camera
{
	[AddComponentMenu("")]
	[Descriptor(Name = "Rotation Positioner", Description = "Rotate around a target.")]
	public class CameraRotationPositioner : CameraPositioner
	{
		[CreateDerived, Inspect]
		public CameraTarget target;

		[Inspect]
		public Vector3 offset;

		[Inspect]
		public Vector3 axis;

		[Inspect]
		public float speed;

		[Inspect]
		public Space space;
		
		[Inspect] 
		public float startAngle;

		private float angle;

		public override void Init()
		{
			angle = startAngle;
		}

		public override CameraTransform Process(CameraTransform transform)
		{
			if (target == null)
			{
				return transform;
			}

			angle += speed * Time.deltaTime;

			Quaternion q = Quaternion.AngleAxis(angle, axis.normalized);
			
			if (space == Space.World)
			{	transform.position = target.GetPosition() + q * offset; }
			else
			{
				// The orbit rotation is applied first and then the target's orientation, so the
				// orbit axis turns with the target.
				transform.position = target.GetPosition() + target.GetOrientation() * q * offset;
			}
			
			return transform;
		}
	}
}
