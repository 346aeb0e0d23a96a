using Framework.Pathing;
using GridBasedRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rig
{
	public class SplineTests : EngineTest
	{
		private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
		{
			Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
		}

		[Fact]
		public void ModuleFromPrefabRunsAlongItsSplineToTheLastNode()
		{
			var prefab = Resources.Load<GameObject>("Framework/CurvedModule");
			var module = ((GameObject)Object.Instantiate(prefab, new Vector3(0, 0, 50), Quaternion.identity)).GetComponent<Module>();
			Spline spline = module.Spline;

			Assert.NotNull(spline);
			// The curve is longer than its two chords (10 and 14.14) and shorter than a wide detour.
			Assert.InRange(spline.TotalLength, 24.2f, 26f);
			Assert.Equal(spline.TotalLength, module.ModuleLength);
			Near(new Vector3(10, 0, 70), module.EndPosition);
			Near(module.EndPosition, spline.GetPosition(spline.TotalLength));
			Near(new Vector3(0, 0, 50), spline.Evaluate(0f));
			Near(new Vector3(10, 0, 70), spline.Evaluate(1f));

			// The path passes through the middle node, reached at its projected distance.
			float atNode;
			Near(new Vector3(0, 0, 60), spline.Project(new Vector3(0, 0, 60), 0f, out atNode), 0.05f);
			Assert.InRange(atNode, 9.5f, 10.5f);

			// Each sample is one step of its distance from the one before, and the frame faces the
			// tangent with its side axis level.
			for (float d = 0.5f; d < spline.TotalLength; d += 0.5f)
			{
				Assert.InRange(Vector3.Distance(spline.GetPosition(d - 0.5f), spline.GetPosition(d)), 0.48f, 0.505f);
				Vector3 tangent = spline.GetTangeant(d);
				Assert.Equal(1f, tangent.magnitude, 3);
				Matrix4x4 frame = spline.GetMatrix(d);
				Near(tangent, new Vector3(frame.m02, frame.m12, frame.m22));
				Assert.Equal(0f, frame.m10, 3);
			}
			Near(new Vector3(0, 0, 1), spline.GetTangeant(0f), 0.01f);
		}

		/// <summary>A spawner asked for one instance places it at the start of its spline.</summary>
		[Fact]
		public void SpawnerOfOneInstancePlacesItAtTheSplineStart()
		{
			Object.Instantiate(Resources.Load<GameObject>("Framework/SingleSpawnSpline"), new Vector3(5, 0, 0), Quaternion.identity);
			Frames(3);
			GameObject crate = System.Linq.Enumerable.Single(EngineLoop.SceneObjects, o => o.name == "Crate(Clone)");
			Near(new Vector3(5, 0, 0), crate.transform.position);
		}
	}
}
