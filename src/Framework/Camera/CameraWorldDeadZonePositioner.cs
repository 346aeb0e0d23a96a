/*
 * Follows a target but freezes the camera when the dead-zone centre turns sharply. It holds the
 * camera until the centre has moved far enough, then blends back to the target over reachTime.
 */
using UnityEngine;

namespace Framework.Camera
{
	[Descriptor(Name = "World Dead Zone Positioner", Description = "Follow a target with a 3D Dead Zone around it.")]
	[AddComponentMenu("")]
	public class CameraWorldDeadZonePositioner : CameraPositioner
	{
		[Inspect, CreateDerived]
		public CameraTarget target;

		[Inspect, CreateDerived]
		public CameraTarget deadZoneTarget;

		[Inspect]
		public float angle = 45;

		[Inspect]
		public float distance = 5;

		[Inspect]
		public float reachTime = 0.25f;

		[Inspect, ReadOnly]
		private bool dead = false;
		private float timer;

		private Vector3 deadPosition;
		private Vector3 previousPosition;
		private Vector3 previousDirection;

		public override void Init()
		{
			if (target != null)
			{
				previousPosition = target.GetPosition();
			}

			previousDirection = Vector3.zero;
			dead = false;
		}

		public override CameraTransform Process(CameraTransform transform)
		{
			if (target == null || deadZoneTarget == null)
			{
				return transform;
			}

			Vector3 position = target.GetPosition();
			Vector3 center = deadZoneTarget.GetPosition();

			Vector3 direction;
			// Movements under 0.01 units keep the last direction and leave the dead flag
			// unchanged.
			if (Vector3.Distance(center, previousPosition) > 0.01f)
			{
				direction = (previousPosition - center).normalized;
				if (Vector3.Angle(direction, previousDirection) > angle)
				{
					dead = true;
				}
				else
				{
					dead = false;
				}
			}
			else
			{
				direction = previousDirection;
			}

			if (dead)
			{
				// previousPosition is not updated while dead, so this measures travel since
				// freezing; once it exceeds distance, the blend back starts.
				if (Vector3.Distance(center, previousPosition) > distance)
				{
					timer = reachTime;
					dead = false;
				}
			}

			if (dead)
			{
				transform.position = deadPosition;
			}
			else
			{
				timer -= Time.deltaTime;

				if (timer > 0)
				{
					// The blend factor rises toward the target: with reachTime 0.25 and a 0.05 s
					// frame, timer drops to 0.2 and the factor is 0.2.
					position = Vector3.Lerp(transform.position, position, 1 - timer / reachTime);
				}

				deadPosition = position;
				transform.position = position;

				previousPosition = center;
				previousDirection = direction;
			}

			return transform;
		}
	}
}
