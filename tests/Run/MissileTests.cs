using GridBasedRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests.Run
{
	/// <summary>
	/// Grid missiles (R9) on a track of their own: one long straight section (Run/LongModule with the empty pattern)
	/// laid by LevGen, far enough out that its items stay.
	/// </summary>
	public class MissileTests : EngineTest
	{
		private readonly Module module;

		public MissileTests()
		{
			LevGen.ResetAll();
			module = Object.Instantiate(Resources.Load<GameObject>("Run/LongModule")).GetComponent<Module>();
			Pattern pattern = Object.Instantiate(Resources.Load<GameObject>("Run/Empty")).GetComponent<Pattern>();
			LevGen.Spawn(new LevGen.Section { Module = module, Pattern = pattern });
		}

		/// <summary>Fires a missile prefab from a cell of the section, as an ability does.</summary>
		private Missile Fire(string missile, IntVector3 cell)
		{
			Missile fired = Object.Instantiate(Resources.Load<GameObject>(missile)).GetComponent<Missile>();
			fired.CurrentModule = module;
			fired.Coord = cell;
			return fired;
		}

		/// <summary>Puts a copy of a track item in a cell of the section's pattern, as a pattern holds it.</summary>
		private T Place<T>(string item, int lane, int distance) where T : Component
		{
			GameObject go = Object.Instantiate(Resources.Load<GameObject>(item));
			SplineCoordinate cell = go.AddComponent<SplineCoordinate>();
			cell.pattern = module.Pattern;
			cell.Binormal = lane;
			cell.Distance = distance;
			go.transform.parent = module.Pattern.transform;
			module.Pattern.MoveToSplineCoordinates();
			return go.GetComponent<T>();
		}

		/// <summary>The batarang removes itself at the obstacle in its lane and leaves the row's other obstacles in their cells.</summary>
		[Fact]
		public void TheBatarangClearsOnlyTheObstacleInItsLane()
		{
			Obstacle wall = Place<Obstacle>("Run/Items/Wall", 1, 70);
			Obstacle beside = Place<Obstacle>("Run/Items/Wall", 0, 70);
			Frames(1);
			Missile batarang = Fire("Missiles/Batarang", new IntVector3(1, 0, 65));

			Assert.True(FramesUntil(() => wall == null, 30), "the batarang missed the wall");
			Frames(2);
			Assert.True(batarang == null);
			Assert.Same(beside, module.Pattern.GetGpiAtCoord(new IntVector3(0, 0, 70)));
		}

		/// <summary>A missile flying back past the start of the track stops there without an error.</summary>
		[Fact]
		public void AMissileFlyingBackPastTheFirstModuleStopsThere()
		{
			Missile missile = Fire("Run/BackMissile", new IntVector3(1, 0, 1));

			using (LogCapture log = new LogCapture())
			{
				Assert.True(FramesUntil(() => missile.CurrentModule == null, 30), "the missile never left the module");
				Frames(2);
				Assert.DoesNotContain("Exception", log.Text);
			}
		}

		private static bool FramesUntil(System.Func<bool> done, int max)
		{
			for (int i = 0; i < max && !done(); i++)
				Frames(1);
			return done();
		}
	}
}
