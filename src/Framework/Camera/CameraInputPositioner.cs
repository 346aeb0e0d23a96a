using UnityEngine;

namespace Framework.Camera
{
	/// <summary>
	/// A camera that orbits a target, controlled by mouse input.
	/// </summary>
	[Descriptor(Name = "Input Positioner", Description = "A camera controlled by inputs.")]
	[AddComponentMenu("")]
	public class CameraInputPositioner : CameraPositioner
	{
        /// <summary>
        /// Supplies the point the camera orbits around and the frame the orbit is measured in.
        /// </summary>
        [CreateDerived, Inspect]
        public CameraTarget target;

		[SerializeField]
		private float xAxisSpeed = 5f; // the speed of rotation around the y axis
		[SerializeField]
		private float yAxisSpeed = 5f; // the speed of rotation around the x axis
		[SerializeField]
		private float minimumAngle = -75f; // the lowest angle that the camera can look at
		[SerializeField]
		private float maximumAngle = 75f; // the highest angle that the camera can look at
		[SerializeField]
		private float distance = 4f; // how far away from the target the camera is
		
		/**
		 * The starting orientation for the camera.
		 */
		[Inspect]
		public Vector3 defaultOrientation = new Vector3(180f, 60f, 0f);
		
		/**
		 * The internal orientation for the camera not including the target orientation.
		 */
		private Quaternion orientation = Quaternion.identity;
		
		[Inspect]
		public float XAxisSpeed
		{
			get { return xAxisSpeed; }
			set { xAxisSpeed = Mathf.Clamp(value, 0f, float.MaxValue); }
		}
		
		[Inspect]
		public float YAxisSpeed
		{
			get { return yAxisSpeed; }
			set { yAxisSpeed = Mathf.Clamp(value, 0f, float.MaxValue); }
		}
		
		[Inspect]
		public float MinimumAngle
		{
			get { return minimumAngle; }
			set { minimumAngle = Mathf.Clamp(value, -90f, maximumAngle); }
		}
		
		[Inspect]
		public float MaximumAngle
		{
			get { return maximumAngle; }
			set { maximumAngle = Mathf.Clamp(value, minimumAngle, 90f); }
		}
		
		[Inspect]
		public float Distance
		{
			get { return distance; }
			set { distance = Mathf.Clamp(value, 0f, float.MaxValue); }
		}

		/// <summary>
		/// Resets any orbit built up by mouse input back to the starting angles.
		/// </summary>
		public override void Init()
		{
			orientation = Quaternion.Euler(defaultOrientation);
		}

		/**
		 * @copydoc Framework::Camera::CameraPositioner::Process(CameraTransform)
		 */
		public override CameraTransform Process(CameraTransform transform)
		{
			if (target == null)
			{
				return transform;
			}

			// The orientation accumulates across frames. Multiplying on the right turns the camera
			// about its own current axes, so Mouse Y pitches and Mouse X yaws.
			orientation *= Quaternion.Euler(Input.GetAxis("Mouse Y") * yAxisSpeed,
				Input.GetAxis("Mouse X") * xAxisSpeed, 0f);
			// The pitch is held between the lowest and highest viewing angles.
			Vector3 euler = orientation.eulerAngles;
			euler.x = Mathf.Clamp(Mathf.DeltaAngle(0f, euler.x), minimumAngle, maximumAngle);
			orientation = Quaternion.Euler(euler);

			// The offset sits in the target's frame. With identity rotations and distance 4, the
			// camera lands at target + (0, 0, 4).
			transform.position = target.GetOrientation() * orientation * (Vector3.forward * distance) + target.GetPosition();		

			return transform;
		}
	}
}
