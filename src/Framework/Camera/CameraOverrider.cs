/*
 * Copies a camera setup stored as an asset onto the shared OverridableCamera instance.
 * SetCameraOverride resolves each named scene object with GameObject.Find and assigns its
 * transform as the total-override camera or as the position, aim or up-node tracker. It then
 * copies the tracker offsets and the view-blocker color. It copies the target, velocity and
 * damping of each damped value field by field. Last, it optionally starts a color flash. It must
 * run while the named objects exist in the scene.
 */
using UnityEngine;
namespace Framework.Camera {
[CreateAssetMenu]
public class CameraOverrider : ScriptableObject {
	public bool UseTotalOverrideCamera = true;
	public string TotalOverrideCamera;
	[Space]
	public bool UseTargetPos = true;
	public string TargetPos;
	[Space]
	public bool UseTargetAim = true;
	public string TargetAim;
	[Space]
	public bool UseTargetUpNode = true;
	public string TargetUpNode;
	[Space]
	public Vector3 TargetPositionOffset;
	public Vector3 TargetAimOffset;
	public Vector3 UpNodeOffset;
	[Space]
	public Color ViewBlockerColor;
	public DampedFloat ViewBlockerOpacity;
	[Space]
	public DampedFloat Fov;
	[Space]
	public DampedVector3 TargetPositionVector;
	public DampedVector3 AimPositionVector;
	public DampedVector3 UpNodeVector;
	[Space]
	public bool UseFlash;
	public Color FlashColor;
	public float Flashvelocity;
	public void SetCameraOverride()
	{
		var camera = OverridableCamera.Instance;
		// Each tracker follows the same rule. A non-empty name with its Use flag on looks up the
		// object by name. If the lookup fails, the camera's current tracker is left as it was. An
		// empty name or a cleared flag sets that tracker to null.
		if (TotalOverrideCamera!=string.Empty && UseTotalOverrideCamera) {
			var go = GameObject.Find(TotalOverrideCamera);
			if(go!=null)
			camera.TotalOverrideCamera = go.transform;
		}
		else camera.TotalOverrideCamera = null;

		if (TargetPos!=string.Empty && UseTargetPos) {
			var go = GameObject.Find(TargetPos);
			if(go!=null)
			camera.TargetPositionTracker = go.transform;
		}
		else camera.TargetPositionTracker = null;

		if (TargetAim!=string.Empty&UseTargetAim) {
			var go = GameObject.Find(TargetAim);
			if(go!=null)
			camera.TargetAimTracker = go.transform;
		}
		else camera.TargetAimTracker = null;
		
		if (TargetUpNode!=string.Empty && UseTargetUpNode) {
			var go = GameObject.Find(TargetUpNode);
			if(go!=null)
			camera.UpNodeTracker = go.transform;
		}
		else camera.UpNodeTracker = null;

		camera.TargetPositionTrackerOffset = TargetPositionOffset;
		camera.TargetAimTrackerOffset = TargetAimOffset;
		camera.UpNodeTrackerOffset = UpNodeOffset;

		camera.ViewBlockerColor = ViewBlockerColor;
		// Only the target, velocity and damping settings are copied into the camera's own damped
		// values, so those camera values are not replaced by this asset's objects.
		camera.ViewBlockerOpacity.Target = ViewBlockerOpacity.Target;
		camera.ViewBlockerOpacity.Velocity = ViewBlockerOpacity.Velocity;
		camera.ViewBlockerOpacity.Damping = ViewBlockerOpacity.Damping;

		camera.Fov.Target = Fov.Target;
		camera.Fov.Velocity = Fov.Velocity;
		camera.Fov.Damping = Fov.Damping;

		camera.TargetPositionVector.Target = TargetPositionVector.Target;
		camera.TargetPositionVector.Velocity = TargetPositionVector.Velocity;
		camera.TargetPositionVector.Damping = TargetPositionVector.Damping;
		
		camera.AimPositionVector.Target = AimPositionVector.Target;
		camera.AimPositionVector.Velocity = AimPositionVector.Velocity;
		camera.AimPositionVector.Damping = AimPositionVector.Damping;
		
		camera.UpNodeVector.Target = UpNodeVector.Target;
		camera.UpNodeVector.Velocity = UpNodeVector.Velocity;
		camera.UpNodeVector.Damping = UpNodeVector.Damping;

		if (UseFlash) {
			camera.FlashColor(FlashColor, Flashvelocity);
		}	
	}
}
}
