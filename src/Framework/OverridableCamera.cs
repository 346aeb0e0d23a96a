using UnityEngine;

namespace Framework
{
	/// <summary>
	/// The gameplay camera. While TotalOverrideCamera is set it copies that object's transform (and
	/// the field of view of its camera), shifted by TargetPositionTrackerOffset. Otherwise it damps
	/// toward a position, an aim point and an up node: each one follows its tracker plus offset
	/// when a tracker is set, else it keeps the target last given (CameraOverrider presets).
	/// The view blocker and the flash are kept as state only: nothing draws them here.
	/// </summary>
	public class OverridableCamera : MonoBehaviour
	{
		private static OverridableCamera instance;

		public static OverridableCamera Instance
		{
			get { return instance; }
		}

		public UnityEngine.Camera Camera;

		public Component TotalOverrideCamera;
		public Transform TargetPositionTracker;
		public Transform TargetAimTracker;
		public Transform UpNodeTracker;

		public Vector3 TargetPositionTrackerOffset;
		public Vector3 TargetAimTrackerOffset;
		public Vector3 UpNodeTrackerOffset;

		public Color ViewBlockerColor = Color.black;
		public DampedFloat ViewBlockerOpacity = new DampedFloat();
		public DampedFloat Fov = new DampedFloat();

		public DampedVector3 TargetPositionVector = new DampedVector3();
		public DampedVector3 AimPositionVector = new DampedVector3();
		public DampedVector3 UpNodeVector = new DampedVector3();

		private Color flashColor = Color.clear;
		private float flashVelocity;

		/// <summary>
		/// Creates the camera object (or reuses the live one) and snaps it to a position, an aim
		/// point and an up node.
		/// </summary>
		public static OverridableCamera CreateInstance(Vector3 position, Vector3 aim, Vector3 up)
		{
			if (instance == null)
			{
				var go = new GameObject("OverridableCamera");
				go.tag = "MainCamera";
				var camera = go.AddComponent<UnityEngine.Camera>();
				instance = go.AddComponent<OverridableCamera>();
				instance.Camera = camera;
				instance.Fov.ForceImediateValue(camera.fieldOfView);
			}
			instance.TargetPositionVector.ForceImediateValue(position);
			instance.AimPositionVector.ForceImediateValue(aim);
			instance.UpNodeVector.ForceImediateValue(up);
			instance.UpdatePose();
			return instance;
		}

		public void SetAllDampers(float damping)
		{
			TargetPositionVector.Damping = damping;
			AimPositionVector.Damping = damping;
			UpNodeVector.Damping = damping;
			Fov.Damping = damping;
		}

		/// <summary>
		/// Lights the screen with a colour that fades out at velocity (full opacity per second).
		/// </summary>
		public void FlashColor(Color color, float velocity)
		{
			flashColor = new Color(color.r, color.g, color.b, 1f);
			flashVelocity = velocity;
		}

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
			if (Camera == null)
			{
				Camera = GetComponent<UnityEngine.Camera>();
			}
		}

		private void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		private void LateUpdate()
		{
			if (TargetPositionTracker != null)
			{
				TargetPositionVector.Target = TargetPositionTracker.position + TargetPositionTrackerOffset;
			}
			if (TargetAimTracker != null)
			{
				AimPositionVector.Target = TargetAimTracker.position + TargetAimTrackerOffset;
			}
			if (UpNodeTracker != null)
			{
				UpNodeVector.Target = UpNodeTracker.position + UpNodeTrackerOffset;
			}
			TargetPositionVector.ApplyDamping();
			AimPositionVector.ApplyDamping();
			UpNodeVector.ApplyDamping();
			Fov.ApplyDamping();
			ViewBlockerOpacity.ApplyDamping();

			if (flashColor.a > 0f)
			{
				flashColor.a = Mathf.Max(0f, flashColor.a - flashVelocity * Time.deltaTime);
			}

			UpdatePose();
		}

		private void UpdatePose()
		{
			if (TotalOverrideCamera != null)
			{
				Transform source = TotalOverrideCamera.transform;
				transform.position = source.position + TargetPositionTrackerOffset;
				transform.rotation = source.rotation;
				var sourceCamera = TotalOverrideCamera.GetComponent<UnityEngine.Camera>();
				if (sourceCamera != null && Camera != null)
				{
					Camera.fieldOfView = sourceCamera.fieldOfView;
				}
				return;
			}

			Vector3 position = TargetPositionVector.Value;
			transform.position = position;
			Vector3 forward = AimPositionVector.Value - position;
			if (forward.sqrMagnitude > 1e-10f)
			{
				transform.rotation = Quaternion.LookRotation(forward, UpNodeVector.Value - position);
			}
			if (Camera != null)
			{
				Camera.fieldOfView = Fov.Value;
			}
		}
	}
}
