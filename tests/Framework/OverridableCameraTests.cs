/*
 * Tests the camera that the overridable camera singleton drives, inside the engine test harness.
 * CreateInstance makes it the scene's main camera. Applying a CameraOverrider preset loaded from
 * Resources binds its trackers to named scene objects, and stepping frames moves the camera toward
 * them. The second test checks what a preset does with trackers it turns off or whose named object
 * does not exist. Nodes must therefore exist under the expected names before SetCameraOverride
 * runs.
 */
using Framework;
using Framework.Camera;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rig
{
	public class OverridableCameraTests : EngineTest
	{
		/// <summary>
		/// Creates a named scene object at a world position; presets bind trackers by these names,
		/// so the name is what matters.
		/// </summary>
		private static GameObject Node(string name, Vector3 position)
		{
			var go = new GameObject(name);
			go.transform.position = position;
			return go;
		}

		/// <summary>
		/// Compares the whole error vector by distance, so the default 0.01 bounds all three axes
		/// together; the frame-stepped camera is only checked to within it.
		/// </summary>
		private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-2f)
		{
			Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
		}

		[Fact]
		public void PresetDrivesTheCameraToItsTrackersThenATotalOverrideTakesOver()
		{
			GameObject hero = Node("Hero", new Vector3(0, 0, 10));
			// Only the name and position of this node count; the test keeps no reference to it.
			Node("Eye", new Vector3(0, 4, 0));
			// The first argument is the starting position, as checked below; the new camera also
			// becomes Instance and Camera.main.
			OverridableCamera cam = OverridableCamera.CreateInstance(new Vector3(0, 0, -10), Vector3.zero, Vector3.up * 999999);
			Assert.Same(cam, OverridableCamera.Instance);
			Assert.Same(cam.Camera, UnityEngine.Camera.main);
			Near(new Vector3(0, 0, -10), cam.transform.position);

			var preset = Resources.Load<CameraOverrider>("Framework/FollowPreset");
			// Applying the preset binds the aim tracker to Hero and leaves neither a total
			// override nor an up tracker.
			preset.SetCameraOverride();
			Assert.Null(cam.TotalOverrideCamera);
			Assert.Same(hero.transform, cam.TargetAimTracker);
			Assert.Null(cam.UpNodeTracker);
			// After 90 frames the camera has settled; the expected forward is the direction from
			// (0,5,0) to Hero at (0,0,10), that is (0,-5,10) normalized.
			Frames(90);

			Near(new Vector3(0, 5, 0), cam.transform.position);
			Near(new Vector3(0, -5, 10).normalized, cam.transform.forward);
			Assert.Equal(40f, cam.Camera.fieldOfView, 1);
			// The view blocker has reached half opacity.
			Assert.Equal(0.5f, cam.ViewBlockerOpacity.Value, 2);

			// A total override copies the follow camera, lowered by the position offset.
			var follow = Node("FollowCam", new Vector3(3, 3, 3));
			follow.transform.rotation = Quaternion.Euler(10, 20, 0);
			follow.AddComponent<UnityEngine.Camera>().fieldOfView = 70;
			// With a total override, one frame of 1/30 s copies the follow camera exactly (checked
			// to 1e-4): (3,3,3) plus the down offset gives (3,2,3), along with its rotation and
			// field of view of 70.
			cam.TotalOverrideCamera = follow.transform;
			cam.TargetPositionTrackerOffset = Vector3.down;
			EngineLoop.Frame(1f / 30f);
			Near(new Vector3(3, 2, 3), cam.transform.position, 1e-4f);
			Near(follow.transform.forward, cam.transform.forward, 1e-4f);
			Assert.Equal(70f, cam.Camera.fieldOfView);
		}

		[Fact]
		public void PresetClearsTrackersItDoesNotUseAndKeepsThoseItCannotFind()
		{
			GameObject hero = Node("Hero", Vector3.zero);
			OverridableCamera cam = OverridableCamera.CreateInstance(Vector3.zero, Vector3.forward, Vector3.up);
			cam.TargetPositionTracker = hero.transform;
			cam.UpNodeTracker = hero.transform;
			var preset = Resources.Load<CameraOverrider>("Framework/FollowPreset");
			// TargetPos names an object that does not exist and aim is turned off; the hand-set
			// position tracker survives, while the aim and up trackers are cleared.
			preset.TargetPos = "Nobody";
			preset.UseTargetAim = false;

			preset.SetCameraOverride();

			Assert.Same(hero.transform, cam.TargetPositionTracker);
			Assert.Null(cam.TargetAimTracker);
			Assert.Null(cam.UpNodeTracker);
			// With no up tracker, the up vector's target becomes (0,1000,0).
			Assert.Equal(new Vector3(0, 1000, 0), cam.UpNodeVector.Target);
		}
	}
}
