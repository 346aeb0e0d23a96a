using Framework.Core;
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Run
{
	/// <summary>
	/// Starts a mission of the shipped chapter in the shared booted game the way the mission card
	/// does (GameManager.LoadGame), and ends it the way the result screens do (StopGame, then the
	/// empty scene).
	/// </summary>
	internal static class RunDriver
	{
		public static GameManager StartRun(BootedGame game, string mission, bool running = true)
		{
			game.CloseAll<IView>();

			GameManager gm = GameManager.Instance;
			gm.CurrentChapter = Resources.Load<Chapter>("Level/Chapter1");
			gm.CurrentMission = Resources.Load<Mission>(mission);
			gm.LoadGame();
			Assert.True(game.FramesUntil(() => GameManager.gameIsReady && Runner.Instance != null), "the run never started");
			game.Frames(2);
			if (running)
			{
				gm.IntroCompleted();
				game.Frames(2);
			}
			return gm;
		}

		public static void EndRun(BootedGame game)
		{
			Screens.ScreenDriver.Reset(game);
			TimeManager.SetTarget(1f, 0f);
			SceneManager.LoadScene("EmptyScene");
			game.Frames(2);
		}

		/// <summary>
		/// Puts a copy of a track item (a prefab path: the game's Level/Items/..., or a test item under Run/Items/...)
		/// in the runner's lane, cells ahead of it, as a pattern holds it.
		/// </summary>
		public static T PlaceAhead<T>(string item, int cells, int lane = -1, int height = 0) where T : Component
		{
			Runner runner = Runner.Instance;
			int distance;
			Pattern pattern = Ahead(cells, out distance);
			GameObject go = Object.Instantiate(Resources.Load<GameObject>(item));
			SplineCoordinate cell = go.AddComponent<SplineCoordinate>();
			cell.pattern = pattern;
			cell.Binormal = lane < 0 ? runner.Coord.X : lane;
			cell.Height = height;
			cell.Distance = distance;
			go.transform.parent = pattern.transform;
			pattern.MoveToSplineCoordinates();
			return go.GetComponent<T>();
		}

		/// <summary>The pattern that holds the cell the given number of cells ahead of the runner, and that cell's distance in it.</summary>
		private static Pattern Ahead(int cells, out int distance)
		{
			Runner runner = Runner.Instance;
			Pattern pattern = runner.CurrentModule.Pattern;
			distance = runner.Coord.Z + cells;
			if (distance >= pattern.Length && runner.CurrentModule.Next != null)
			{
				distance -= pattern.Length;
				pattern = runner.CurrentModule.Next.Pattern;
			}
			return pattern;
		}

		/// <summary>What is in a lane's cell the given number of cells ahead (on the ground unless a height is given), or null.</summary>
		internal static RunnerGPI At(int lane, int cells, int height = 0)
		{
			int distance;
			Pattern pattern = Ahead(cells, out distance);
			return lane < 0 || lane > 2 ? null : pattern.GetGpiAtCoord(new IntVector3(lane, height, distance));
		}

		/// <summary>
		/// Runs frames until done() holds (at most max), playing the track as a player who keeps the hero alive: an
		/// obstacle a few cells ahead in the lane is jumped or slid under as it allows, else the hero takes a free
		/// lane; so is anything else the player means to keep away from (avoid).
		/// </summary>
		public static bool PlayUntil(BootedGame game, System.Func<bool> done, int max, System.Func<RunnerGPI, bool> avoid = null)
		{
			return game.FramesUntil(() =>
			{
				Runner runner = Runner.Instance;
				// One move at a time: the runner takes a key a frame after it is pressed.
				if (runner != null && runner.IsRunning && runner.CurrentModule != null && runner.InputBuffer.Count == 0)
				{
					int x = runner.Coord.X;
					RunnerGPI ahead = Blocking(x, avoid);
					Obstacle obstacle = ahead as Obstacle;
					if (obstacle != null && obstacle.canJumpOver)
					{
						if (runner.IsOnGround)
							EngineLoop.PressKey(KeyCode.UpArrow);
					}
					else if (obstacle != null && obstacle.canSlideUnder)
						EngineLoop.PressKey(KeyCode.DownArrow);
					else if (ahead != null)
						EngineLoop.PressKey(x == 2 || (x == 1 && Blocking(0, avoid) == null) ? KeyCode.LeftArrow : KeyCode.RightArrow);
				}
				return done();
			}, max);
		}

		/// <summary>The first thing in a lane's next cells that the player keeps away from, or null.</summary>
		private static RunnerGPI Blocking(int lane, System.Func<RunnerGPI, bool> avoid)
		{
			for (int cell = 1; cell <= 3; cell++)
			{
				RunnerGPI gpi = At(lane, cell);
				if (gpi != null && (gpi is Obstacle || gpi is MovingObstacle || (avoid != null && avoid(gpi))))
					return gpi;
			}
			return null;
		}

		/// <summary>
		/// Runs on past the start of the track, where items clear themselves away.
		/// </summary>
		public static void RunPastStart(BootedGame game)
		{
			Assert.True(game.FramesUntil(() => Runner.Instance.transform.position.z > 160, 400), "the runner never left the start");
		}

		/// <summary>Runs frames until the runner has entered the given number of cells.</summary>
		public static void RunCells(BootedGame game, int cells)
		{
			Runner runner = Runner.Instance;
			int passed = 0;
			global::Framework.GenericEventHandler count = () => passed++;
			runner.OnPassZ_Cell += count;
			bool ran = game.FramesUntil(() => passed >= cells, 200);
			runner.OnPassZ_Cell -= count;
			Assert.True(ran, "the runner did not move on");
		}
	}
}
