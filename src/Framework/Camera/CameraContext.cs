using System;
using UnityEngine;

namespace Framework.Camera
{
	/// <summary>
	/// One camera setup: a chain of modifiers run in the order positioner, orienter, banker, field
	/// of view and collider, then eased from the camera's current pose by the dampers, then shaken.
	/// A missing stage leaves its part of the pose as it came in; without a damper that part snaps
	/// to the goal.
	/// </summary>
	[AdvancedInspector]
	[Serializable]
	public class CameraContext
	{
		#region Variables

		[Inspect, CreateDerived]
		public CameraPositioner positioner;

		[Inspect, CreateDerived]
		public CameraOrienter orienter;

		[Inspect, CreateDerived]
		public CameraBanker banker;

		[Inspect, CreateDerived]
		public CameraFieldOfView fieldOfView;

		[Inspect, CreateDerived]
		public CameraCollider collider;

		[Inspect, CreateDerived]
		public CameraShaker shaker;

		[Inspect, CreateDerived]
		public CameraDamper positionDamper;

		[Inspect, CreateDerived]
		public CameraDamper rotationDamper;

		#endregion

		#region Functions

		public void Init()
		{
			if (positioner != null) positioner.Init();
			if (orienter != null) orienter.Init();
			if (banker != null) banker.Init();
			if (fieldOfView != null) fieldOfView.Init();
			if (collider != null) collider.Init();
			if (shaker != null) shaker.Init();
		}

		/// <summary>
		/// One frame: the chain gives a goal pose and the dampers move from transform toward it
		/// over delta seconds. Field of view is not damped.
		/// </summary>
		public CameraTransform Update(CameraTransform transform, float delta)
		{
			CameraTransform goal = Chain(transform);
			if (positionDamper != null)
				goal.position = positionDamper.Process(transform.position, goal.position, delta);
			if (rotationDamper != null)
				goal.rotation = rotationDamper.Process(transform.rotation, goal.rotation, delta);
			return Shake(goal);
		}

		/// <summary>
		/// The pose of this context reached at once, without damping.
		/// </summary>
		public CameraTransform JumpCut(CameraTransform transform)
		{
			return Shake(Chain(transform));
		}

		/// <summary>
		/// The chain run on an empty pose (no field of view, origin, no rotation), so the result
		/// is an offset to add on top of another context.
		/// </summary>
		public CameraTransform AdditiveUpdate()
		{
			return JumpCut(new CameraTransform(0.0f, Vector3.zero, Quaternion.identity));
		}

		/// <summary>
		/// A context with its own copies of every modifier.
		/// </summary>
		public CameraContext Copy()
		{
			return new CameraContext()
			{
				positioner = Clone(positioner),
				orienter = Clone(orienter),
				banker = Clone(banker),
				fieldOfView = Clone(fieldOfView),
				collider = Clone(collider),
				shaker = Clone(shaker),
				positionDamper = Clone(positionDamper),
				rotationDamper = Clone(rotationDamper)
			};
		}

		private CameraTransform Chain(CameraTransform transform)
		{
			if (positioner != null) transform = positioner.Process(transform);
			if (orienter != null) transform = orienter.Process(transform);
			if (banker != null) transform = banker.Process(transform);
			if (fieldOfView != null) transform = fieldOfView.Process(transform);
			if (collider != null) transform = collider.Process(transform);
			return transform;
		}

		private CameraTransform Shake(CameraTransform transform)
		{
			if (shaker != null) transform = shaker.Process(transform);
			return transform;
		}

		private static T Clone<T>(T modifier) where T : Framework.Core.ComponentMonoBehaviour
		{
			return modifier != null ? modifier.Instantiate() as T : null;
		}

		#endregion
	}
}
