/*
 * Tests the camera rig by building an inactive GameObject with a Camera and a CameraBehaviour,
 * filling the behaviour's default context with pose components, then activating it. Time is
 * advanced with EngineLoop.Frame, and the tests check the resulting position, rotation and field
 * of view. Rig must run before Part, Value, At, Fov or Wake, because it sets the rig, behaviour
 * and camera fields they read. The later tests call positioners, targets, dampers and the
 * CameraTransform statics directly on a bare GameObject, with no rig or frame loop.
 */
using System;
using Framework.Camera;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rig
{
	public class CameraRigTests : EngineTest
	{
		/// <summary>
		/// Reassigned by each Rig call; until then Part and Wake have no object to work on.
		/// </summary>
		private GameObject rig;
		private CameraBehaviour behaviour;
		private UnityEngine.Camera camera;

		/// <summary>
		/// A camera object whose CameraBehaviour wakes (and jump-cuts to its default context) only
		/// once setup has filled the context, as a scene load would.
		/// </summary>
		private CameraContext Rig(Vector3 start)
		{
			rig = new GameObject("Rig");
			// The rig is deactivated before any component is added, so setting its position and
			// adding components happen while the behaviour is still asleep.
			rig.SetActive(false);
			rig.transform.position = start;
			camera = rig.AddComponent<UnityEngine.Camera>();
			behaviour = rig.AddComponent<CameraBehaviour>();
			return behaviour.defaultContext;
		}

		private void Wake()
		{
			rig.SetActive(true);
		}

		/// <summary>A rig component of type T, set up by set.</summary>
		private T Part<T>(Action<T> set) where T : Component
		{
			// Each call adds a fresh component, so two Value calls give two independent targets on
			// the same object.
			T part = rig.AddComponent<T>();
			set(part);
			return part;
		}

		private CameraValueTarget Value(Vector3 v) => Part<CameraValueTarget>(t => t.value = v);

		private CameraFixedPositioner At(CameraTarget target) => Part<CameraFixedPositioner>(p => p.target = target);

		private CameraFixedFieldOfView Fov(float fov) => Part<CameraFixedFieldOfView>(f => f.fieldOfView = fov);

		private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
		{
			// The check is a strict Euclidean distance test: a miss of exactly the tolerance
			// fails.
			Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
		}

		private static float Angle(Quaternion a, Quaternion b)
		{
			// Taking the absolute dot treats q and -q as the same rotation, and Min keeps Acos
			// from returning NaN when rounding pushes the dot just above 1. For identity against a
			// 90 degree turn, the dot is 0.707, Acos gives 45 degrees, and doubling gives 90.
			float dot = Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
			return 2f * (float)Math.Acos(Math.Min(1f, dot)) * Mathf.Rad2Deg;
		}

		[Fact]
		public void ContextChainPlacesTheCameraThenDampsAndRecoilsFrameByFrame()
		{
			CameraContext context = Rig(Vector3.zero);
			CameraValueTarget subject = Value(Vector3.zero);
			// With the subject at the origin, the offset puts the camera at (0, 2, -10). The
			// look-at orienter then faces (0, -2, 10), back toward the subject.
			context.positioner = At(Part<CameraOffsetTarget>(t => { t.target = subject; t.offset = new Vector3(0, 2, -10); }));
			context.orienter = Part<CameraLookAtOrienter>(o => o.target = subject);
			context.banker = Part<CameraValueBanker>(b => b.angle = 15);
			context.fieldOfView = Fov(50);
			CameraRecoilShaker recoil = Part<CameraRecoilShaker>(r => r.time = 1);
			context.shaker = recoil;
			context.positionDamper = rig.AddComponent<CameraLerpDamper>();
			Wake();

			// Waking jumps straight to the pose, rolled by the banker.
			Near(new Vector3(0, 2, -10), rig.transform.position);
			Near(new Vector3(0, -2, 10).normalized, rig.transform.forward);
			// The banker's roll shows as the z Euler angle, checked to two decimals.
			Assert.Equal(15f, rig.transform.eulerAngles.z, 2);
			Assert.Equal(50f, camera.fieldOfView);

			// Lerp damper strength 5 over 0.1 s covers half of the way.
			subject.value = new Vector3(10, 0, 0);
			// After the subject moves, the goal becomes (10, 2, -10), and the damper covers half
			// the x gap: 0 + 0.5 * 10 = 5.
			EngineLoop.Frame(0.1f);
			Near(new Vector3(5, 2, -10), rig.transform.position);

			// A recoil pushes the camera back against its view while it runs, then it settles.
			recoil.Push();
			Vector3 goal = new Vector3(10, 2, -10);
			Vector3 view = new Vector3(0, -2, 10).normalized;
			bool pushed = false;
			for (int i = 0; i < 12; i++)
			{
				// Here damped is where the lerp damper alone would land this frame, halfway to the
				// goal. So along measures only the recoil's offset, projected on the view
				// direction.
				Vector3 damped = Vector3.Lerp(rig.transform.position, goal, 0.5f);
				EngineLoop.Frame(0.1f);
				float along = Vector3.Dot(rig.transform.position - damped, view);
				// The recoil may never push the camera forward along its view, beyond a small
				// rounding allowance.
				Assert.True(along <= 1e-4f, "frame " + i + " moved " + along);
				pushed |= along < -0.01f;
			}
			Assert.True(pushed);
			// 30 frames of 0.1 s is 3 s, well past the recoil's time of 1, so only the damped
			// approach to the goal remains.
			Frames(30, 0.1f);
			Near(goal, rig.transform.position);
		}

		[Fact]
		public void TransitionBlendsWithEaseInOutSineThenHandsOver()
		{
			CameraContext first = Rig(Vector3.zero);
			first.positioner = At(Value(Vector3.zero));
			Wake();
			var second = new CameraContext { positioner = At(Value(new Vector3(0, 0, -20))), fieldOfView = Fov(30) };

			// The first context has no field-of-view part, so the blend starts from the camera's
			// 60.
			behaviour.Transition(second, 1f);
			EngineLoop.Frame(0.25f);
			// easeInOutSine(0.25) = 0.5 (1 - cos(pi / 4)) = 0.1464
			Assert.Equal(-2.929f, rig.transform.position.z, 2);
			// 60 - 30 * 0.1464 = 55.6.
			Assert.Equal(60f - 30f * 0.1464f, camera.fieldOfView, 1);
			Assert.True(behaviour.IsInTransition);
			EngineLoop.Frame(0.25f);
			// At half the time, easeInOutSine(0.5) = 0.5, which puts the camera halfway, at -10.
			Assert.Equal(-10f, rig.transform.position.z, 3);
			EngineLoop.Frame(0.5f);
			// At 1 s the blend is complete, so the second context takes over and the first becomes
			// the previous one.
			Assert.Equal(-20f, rig.transform.position.z, 3);
			Assert.False(behaviour.IsInTransition);
			Assert.Same(first, behaviour.PreviousContext);

			// A zero time cuts at once.
			behaviour.Transition(first, 0f);
			// No Frame call comes between Transition and this check, so the cut applies inside the
			// Transition call itself.
			Near(Vector3.zero, rig.transform.position);
		}

		/// <summary>A camera at (0, 0, 5) with an additive layer of (0, 1, 0) and 10 degrees, applied at once, after one frame.</summary>
		private void CameraWithALayer()
		{
			CameraContext context = Rig(Vector3.zero);
			context.positioner = At(Value(new Vector3(0, 0, 5)));
			Wake();
			// The layer adds (0, 1, 0) and 10 degrees on top of the base pose, giving (0, 1, 5)
			// and 70.
			behaviour.AdditiveTransition(new CameraContext { positioner = At(Value(new Vector3(0, 1, 0))), fieldOfView = Fov(10) }, 0f);
			EngineLoop.Frame(0.1f);
		}

		[Fact]
		public void AdditiveLayerAddsOnceEachFrameAndFadesOut()
		{
			CameraWithALayer();
			Near(new Vector3(0, 1, 5), rig.transform.position);
			Assert.Equal(70f, camera.fieldOfView, 3);
			// The last frame's offset is taken off before it is added again: no pile-up.
			EngineLoop.Frame(0.1f);
			Assert.Equal(70f, camera.fieldOfView, 3);

			behaviour.RemoveAdditive(0.5f);
			// Halfway through the 0.5 s removal, half the layer remains: 60 + 5 = 65 and y = 0.5.
			// That matches a linear fade, not the eased transition curve.
			EngineLoop.Frame(0.25f);
			Assert.Equal(65f, camera.fieldOfView, 2);
			Near(new Vector3(0, 0.5f, 5), rig.transform.position);
			// 0.25 + 0.3 = 0.55 s passes the 0.5 s removal, so the layer is gone and the additive
			// context is cleared.
			EngineLoop.Frame(0.3f);
			Assert.Equal(60f, camera.fieldOfView, 3);
			Near(new Vector3(0, 0, 5), rig.transform.position);
			Assert.Null(behaviour.AdditiveContext);
		}

		/// <summary>A removal of time 0 (the RemoveAdditive preset's default) takes the layer off at the next update.</summary>
		[Fact]
		public void AdditiveLayerRemovedInNoTimeGoesAtTheNextUpdate()
		{
			CameraWithALayer();
			behaviour.RemoveAdditive(0f);
			EngineLoop.Frame(0.1f);
			Assert.Equal(60f, camera.fieldOfView, 3);
			Near(new Vector3(0, 0, 5), rig.transform.position);
			Assert.Null(behaviour.AdditiveContext);
		}

		[Fact]
		public void PoseWithNaNIsDroppedAndTheCameraKeepsItsLastPose()
		{
			CameraContext context = Rig(new Vector3(1, 2, 3));
			context.positioner = At(Value(new Vector3(float.NaN, 0, 0)));
			Wake();
			Frames(3);
			// The start position given to Rig survives three frames, because every pose carries
			// the NaN x.
			Near(new Vector3(1, 2, 3), rig.transform.position);
		}

		/// <summary>A multi target with no targets yet gives the origin, so a smooth damper keeps a sound velocity and follows once a target comes.</summary>
		[Fact]
		public void SmoothDampedCameraFollowsAMultiTargetThatStartedEmpty()
		{
			CameraContext context = Rig(Vector3.zero);
			CameraMultiTarget group = rig.AddComponent<CameraMultiTarget>();
			context.positioner = At(group);
			context.positionDamper = Part<CameraSmoothDamper>(d => d.reachTime = 0.2f);
			Wake();
			Frames(3);
			// The target is added only after three frames have run with an empty group.
			group.Targets.Add(Value(new Vector3(0, 0, 8)));
			Frames(60);
			// The tolerance is looser here, because smooth damping approaches the goal gradually
			// rather than landing on it.
			Near(new Vector3(0, 0, 8), rig.transform.position, 0.05f);
		}

		/// <summary>A return to the previous context after a blend from a frozen pose starts from where the camera is.</summary>
		[Fact]
		public void TransitionToPreviousAfterAFrozenBlendStartsFromTheCurrentPose()
		{
			CameraContext first = Rig(Vector3.zero);
			first.positioner = At(Value(Vector3.zero));
			Wake();
			behaviour.Transition(new CameraContext { positioner = At(Value(new Vector3(0, 0, -20))) }, 1f, false);
			// 4 * 0.3 = 1.2 s passes the 1 s blend, so the camera sits at -20.
			Frames(4, 0.3f);
			Assert.Equal(-20f, rig.transform.position.z, 3);

			behaviour.TransitionToPrevious(1f);
			EngineLoop.Frame(0.25f);
			// easeInOutSine(0.25) = 0.1464 of the way back from -20.
			Assert.Equal(-20f + 20f * 0.1464f, rig.transform.position.z, 2);
		}

		[Fact]
		public void PositionersWithoutATargetLeaveThePose()
		{
			var go = new GameObject("Orbit");
			// The constructor order is field of view, position, then rotation, as the Merge test's
			// values also show.
			var pose = new CameraTransform(60f, new Vector3(1, 2, 3), Quaternion.identity);
			Near(pose.position, go.AddComponent<CameraRotationPositioner>().Process(pose).position);
			Near(pose.position, go.AddComponent<CameraInputPositioner>().Process(pose).position);
		}

		[Fact]
		public void TargetsWithoutTheirReferenceFaceNowhereInParticular()
		{
			var go = new GameObject("Targets");
			Assert.True(Angle(Quaternion.identity, go.AddComponent<CameraOffsetTarget>().GetOrientation()) < 0.01f);
			Assert.True(Angle(Quaternion.identity, go.AddComponent<CameraLinearTarget>().GetOrientation()) < 0.01f);
			Assert.True(Angle(Quaternion.identity, go.AddComponent<CameraPlanarTarget>().GetOrientation()) < 0.01f);
		}

		/// <summary>A clamp of -30 to 30 degrees keeps a pitch of -10 (read as 350) as it is.</summary>
		[Fact]
		public void ClampTargetKeepsANegativeAngleWithinItsBounds()
		{
			var clamp = new GameObject("Clamp").AddComponent<CameraClampTarget>();
			clamp.target = clamp.gameObject.AddComponent<CameraValueTarget>();
			((CameraValueTarget)clamp.target).value = new Vector3(-10, 0, 0);
			clamp.axis = Axis.X;
			clamp.minX = -30;
			clamp.maxX = 30;
			// Comparing quaternions means a clamp returning 350 degrees passes just as -10 would.
			Assert.True(Angle(Quaternion.Euler(-10, 0, 0), clamp.GetOrientation()) < 0.01f);
		}

		/// <summary>Mouse movement pitches the orbit up to its highest angle (75) and no further.</summary>
		[Fact]
		public void InputPositionerStopsPitchingAtItsHighestAngle()
		{
			CameraContext context = Rig(Vector3.zero);
			context.positioner = Part<CameraInputPositioner>(p => { p.target = Value(Vector3.zero); p.defaultOrientation = Vector3.zero; });
			Wake();
			EngineLoop.Axis("Mouse Y", 1f);
			// Thirty frames of held input push the pitch to its limit of 75. The expected point is
			// then (0, -3.864, 1.035), since 4 * sin 75 = 3.864 and 4 * cos 75 = 1.035.
			Frames(30);
			float pitch = 75f * Mathf.Deg2Rad;
			Near(new Vector3(0, -4f * Mathf.Sin(pitch), 4f * Mathf.Cos(pitch)), rig.transform.position);
		}

		[Fact]
		public void RecoilShakerDrawsNoDebugButtonInThePlayer()
		{
			CameraContext context = Rig(Vector3.zero);
			context.shaker = Part<CameraRecoilShaker>(r => r.time = 1);
			Wake();
			Frames(2);
			Assert.DoesNotContain("Fire", EngineLoop.GUIButtons);
		}

		[Fact]
		public void MergeBlendsAndRemoveUndoesAdd()
		{
			const float weight = 0.25f;
			var a = new CameraTransform(60f, new Vector3(1, 2, 3), Quaternion.Euler(10, 20, 0));
			var b = new CameraTransform(40f, new Vector3(5, 2, -1), Quaternion.Euler(0, 80, 30));

			CameraTransform merged = CameraTransform.Merge(a, b, weight);
			// 60 - 20 * 0.25 = 55. The position lerps (1, 2, 3) toward (5, 2, -1) by a quarter,
			// giving (2, 2, 2).
			Assert.Equal(60f - 20f * weight, merged.fieldOfView, 3);
			Near(Vector3.Lerp(a.position, b.position, weight), merged.position);

			// Adding b with a weight and then removing it with the same weight must give a back in
			// field of view, position and rotation.
			CameraTransform back = CameraTransform.Remove(CameraTransform.Add(a, b, weight), b, weight);
			Assert.Equal(a.fieldOfView, back.fieldOfView, 3);
			Near(a.position, back.position);
			Assert.True(Angle(a.rotation, back.rotation) < 0.01f);
		}

		[Theory]
		[InlineData(typeof(CameraLerpDamper))]
		[InlineData(typeof(CameraSlerpDamper))]
		[InlineData(typeof(CameraSmoothDamper))]
		[InlineData(typeof(CameraAxisSmoothDamper))]
		public void DampersConvergeOnTheirGoal(Type type)
		{
			var go = new GameObject("Dampers");
			// Position and rotation each get their own instance, so any state a damper keeps
			// between calls is not shared.
			var forPosition = (CameraDamper)go.AddComponent(type);
			var forRotation = (CameraDamper)go.AddComponent(type);
			if (forPosition is CameraSmoothDamper)
			{
				((CameraSmoothDamper)forPosition).reachTime = 0.3f;
				((CameraSmoothDamper)forRotation).reachTime = 0.3f;
			}
			Vector3 position = Vector3.zero;
			Quaternion rotation = Quaternion.identity;
			Vector3 goal = new Vector3(10, -4, 2);
			Quaternion turn = Quaternion.Euler(30, 60, 10);
			// 120 steps of 1/30 s simulate 4 s of damping.
			for (int i = 0; i < 120; i++)
			{
				position = forPosition.Process(position, goal, 1f / 30f);
				rotation = forRotation.Process(rotation, turn, 1f / 30f);
			}
			Near(goal, position, 0.05f);
			// Rotations are allowed up to 0.5 degrees off the goal, while positions must be within
			// 0.05.
			Assert.True(Angle(rotation, turn) < 0.5f);
		}
	}
}
