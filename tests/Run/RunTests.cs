/*
 * Plays real missions in the booted game that the BootedGame collection shares. Each test starts a
 * run through RunDriver and moves it with simulated keys, mouse drags and frames. Dispose ends the
 * run after every test, passing or failing, so the next one starts fresh. Collisions and pickups
 * are staged by placing an item some cells ahead with PlaceAhead, then running a few more cells
 * than that with RunCells.
 */
using System;
using GenericEventHandler = Framework.GenericEventHandler;
using Framework.Audio;
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Run
{
	/// <summary>
	/// The run (J19-J23, J29): missions of the shipped chapter started with GameManager.LoadGame
	/// in the booted game, played with keys, swipes and frames.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class RunTests : IDisposable
	{
		/// <summary>
		/// Resources path of the mission that most tests run.
		/// </summary>
		private const string Plain = "Run/Plain";
		private readonly BootedGame game;

		public RunTests(BootedGame game)
		{
			this.game = game;
		}

		public void Dispose()
		{
			RunDriver.EndRun(game);
		}

		[Fact]
		public void LoadGameBuildsTheRunAndTheTrackSpawnsAheadAsItRuns()
		{
			GameManager gm = RunDriver.StartRun(game, "Level/Missions/Travel", false);
			Runner runner = Runner.Instance;

			Assert.Same(gm.Team[0], runner.CurrentHero);
			Assert.Same(runner.VisualTransform, runner.CurrentHero.CurrentCostume.VisualInstance.transform.parent);
			// Before the intro ends, the track holds two modules chained end to start; the runner
			// stands on the first and is not yet running.
			Assert.Equal(2, LevGen.Modules.Count);
			Assert.Same(LevGen.Modules[1], LevGen.Modules[0].Next);
			Assert.Equal(LevGen.Modules[0].EndPosition, LevGen.Modules[1].transform.position);
			Assert.Same(LevGen.Modules[0], runner.CurrentModule);
			Assert.False(runner.IsRunning);

			// Once the intro is completed the run moves, and the track keeps exactly two modules
			// beyond the current one; for example, index 3 with 5 modules.
			gm.IntroCompleted();
			RunDriver.RunPastStart(game);

			Assert.True(runner.CurrentModuleIndex >= 1);
			Assert.Equal(runner.CurrentModuleIndex + 2, LevGen.Modules.Count);
			float z = runner.transform.position.z;
			// Distance travelled is only checked to within 5 units of the runner's z.
			Assert.InRange(gm.CurrentMission.DistanceTraveled, z - 5, z + 5);
			// The follow camera stays behind the runner and above it.
			Vector3 cam = gm.CameraFollow.transform.position;
			// The camera must sit between 1 and 12 units behind the runner.
			Assert.InRange(cam.z, z - 12, z - 1);
			Assert.True(cam.y > runner.transform.position.y);
		}

		[Fact]
		public void KeysAndSwipesChangeLaneJumpAndSlide()
		{
			RunDriver.StartRun(game, Plain);
			Runner runner = Runner.Instance;
			game.Frames(5);

			// Both left presses leave the runner in lane 0, so the lane index stops at 0 instead
			// of going negative.
			EngineLoop.PressKey(KeyCode.LeftArrow);
			game.Frames(2);
			Assert.Equal(0, runner.Coord.X);
			EngineLoop.PressKey(KeyCode.LeftArrow);
			game.Frames(2);
			Assert.Equal(0, runner.Coord.X);

			// Six frames after a jump the runner is airborne and more than 1 unit up.
			EngineLoop.PressKey(KeyCode.UpArrow);
			game.Frames(6);
			Assert.False(runner.IsOnGround);
			Assert.True(runner.HeightOffset > 1f);

			// Down in the air is one fast fall, heard once, and the runner slides on landing.
			EngineLoop.PressKey(KeyCode.DownArrow);
			AudioItem slide = AudioManager.GetAudioItem("SFX_SLIDE");
			int heard = 0;
			// Playing slide sounds are summed over six frames, so one sound alive on two frames
			// gives the expected 2.
			for (int i = 0; i < 6; i++)
			{
				game.Frames(1);
				heard += AudioManager.GetPlayingAudioObjects(slide).Length;
			}
			Assert.Equal(2, heard);
			Assert.True(runner.IsOnGround);
			Assert.True(runner.IsSlidding);
			// Sliding shrinks the box collider's height from 2 to 0.5; 56 more frames end the
			// slide and restore it.
			Assert.Equal(0.5f, Runner.BoxCol.size.y);
			game.Frames(56);
			Assert.Equal(2f, Runner.BoxCol.size.y);

			// Dragging from x 300 to x 700 with the button held is a right swipe, moving the
			// runner from lane 0 to lane 1.
			EngineLoop.MousePosition(new Vector3(300, 400, 0));
			EngineLoop.MouseDown(0);
			game.Frames(1);
			EngineLoop.MousePosition(new Vector3(700, 400, 0));
			game.Frames(1);
			EngineLoop.MouseUp(0);
			game.Frames(3);
			Assert.Equal(1, runner.Coord.X);
		}

		[Fact]
		public void AHitKillsTheHeroTheNextTakesOverAndAWipedTeamIsReported()
		{
			GameManager gm = RunDriver.StartRun(game, Plain);
			Runner runner = Runner.Instance;
			bool wiped = false;
			// The handler is kept in a variable so that it can be unsubscribed below.
			GenericEventHandler onWiped = () => wiped = true;
			gm.OnTeamWiped += onWiped;
			RunDriver.RunPastStart(game);

			// A wall three cells ahead, run over four cells, kills the current hero. Team[1] takes
			// over, and the dead hero's visual is detached.
			RunDriver.PlaceAhead<Obstacle>("Run/Items/Wall", 3);
			RunDriver.RunCells(game, 4);
			Assert.False(gm.Team[0].IsAlive);
			Assert.Same(gm.Team[1], runner.CurrentHero);
			Assert.True(gm.Team[1].IsAlive);
			Assert.Null(gm.Team[0].CurrentCostume.VisualInstance.transform.parent);

			// Two more walls, 40 frames apart, kill the remaining two heroes of the three.
			for (int i = 1; i < 3; i++)
			{
				game.Frames(40);
				RunDriver.PlaceAhead<Obstacle>("Run/Items/Wall", 3);
				RunDriver.RunCells(game, 4);
			}
			// The team is dead at once, but OnTeamWiped fires only after a delay that 70 frames
			// cover; the revive screen follows.
			Assert.False(gm.IsTeamAlive);
			Assert.False(wiped);
			game.Frames(70);
			Assert.True(wiped);
			gm.OnTeamWiped -= onWiped;
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<ReviveScreen>() != null), "no revive prompt");
		}

		/// <summary>What spares the hero from an obstacle in its cell.</summary>
		[Theory]
		[InlineData("Run/Items/Barrier", "", false)]
		[InlineData("Run/Items/Barrier", "jump", true)]
		[InlineData("Run/Items/HighBar", "slide", true)]
		[InlineData("Run/Items/Drone", "slide", true)]
		[InlineData("Run/Items/Wall", "slide", false)]
		[InlineData("Run/Items/Wall", "god", true)]
		[InlineData("Run/Items/Laser", "", false)]
		public void AnObstacleHitsUnlessTheMoveOrStateSparesTheHero(string item, string move, bool spared)
		{
			GameManager gm = RunDriver.StartRun(game, Plain);
			Runner runner = Runner.Instance;
			RunDriver.RunPastStart(game);
			Hero hero = runner.CurrentHero;

			// The move key is pressed right after placing the obstacle three cells ahead, so the
			// jump or slide is under way when the runner reaches it. G toggles the cheat on.
			RunDriver.PlaceAhead<Obstacle>(item, 3);
			if (move == "god")
				EngineLoop.PressKey(KeyCode.G);
			if (move == "jump")
				EngineLoop.PressKey(KeyCode.UpArrow);
			if (move == "slide")
				EngineLoop.PressKey(KeyCode.DownArrow);
			RunDriver.RunCells(game, 4);
			// The cheat is turned off again before anything can fail.
			if (move == "god")
			{
				EngineLoop.PressKey(KeyCode.G);
				game.Frames(2);
			}

			// A spared hero is alive and still current; a hit hero is dead and replaced, so both
			// checks compare with spared.
			Assert.Equal(spared, hero.IsAlive);
			Assert.Equal(spared, runner.CurrentHero == hero);
		}

		[Theory]
		[InlineData("Level/Items/Token", 1, 0, 0)]
		[InlineData("Run/Items/BigToken", 5, 0, 0)]
		[InlineData("Run/Items/PowerCell", 0, 25, 0)]
		[InlineData("Level/Items/MissionToken", 0, 0, 1)]
		public void PickupsInTheRunnersWayAreCollected(string item, int tokens, int power, int collected)
		{
			GameManager gm = RunDriver.StartRun(game, Plain);
			RunDriver.RunPastStart(game);

			// The placed pickup is returned so that its removal can be checked.
			Collectable pickup = RunDriver.PlaceAhead<Collectable>(item, 3);
			RunDriver.RunCells(game, 5);

			// Unity's overloaded == reports a destroyed object as null, which Assert.Null would
			// not.
			Assert.True(pickup == null);
			// Each row sets what its item gives: a BigToken 5 tokens, a PowerCell 25 power, a
			// MissionToken one collected item.
			Assert.Equal(tokens, gm.CurrentMission.Tokens);
			Assert.Equal(power, gm.CurrentPower);
			Assert.Equal(collected, gm.CurrentMission.AmountCollected);
		}

		[Fact]
		public void AnEmblemPickedUpCountsForItsHero()
		{
			GameManager gm = RunDriver.StartRun(game, Plain);
			RunDriver.RunPastStart(game);
			Hero batman = gm.Team[0];
			// Emblems are compared with the count before, since earlier play may already have
			// given some.
			int before = UserManager.Instance.GetEmblemAmount(batman);

			RunDriver.PlaceAhead<CharacterEmblem>("Level/Items/EmblemBatman", 3);
			RunDriver.RunCells(game, 5);

			Assert.Equal(before + 1, UserManager.Instance.GetEmblemAmount(batman));
		}

		[Fact]
		public void TrampolineThrowsTheRunnerUpAndAMovingObstacleHits()
		{
			GameManager gm = RunDriver.StartRun(game, Plain);
			Runner runner = Runner.Instance;
			RunDriver.RunPastStart(game);

			RunDriver.PlaceAhead<Trampoline>("Run/Items/Trampoline", 2);
			float highest = 0;
			// The lambda records the highest height seen and stops once it passes 2, within 40
			// frames; landing must then come within 60.
			Assert.True(game.FramesUntil(() => (highest = Mathf.Max(highest, runner.HeightOffset)) > 2f, 40));
			Assert.True(game.FramesUntil(() => runner.IsOnGround, 60));

			RunDriver.PlaceAhead<MovingObstacle>("Level/Items/MovingObstacle", 3);
			RunDriver.RunCells(game, 5);
			Assert.False(gm.Team[0].IsAlive);
		}

		/// <summary>
		/// A Collect mission whose distance runs out first (the player keeps away from its tokens, and from the boosters
		/// whose fury would sweep them in) ends as a lost run does: the runner stops and the track stops spawning under
		/// the HUD's over screen, on its failed panel.
		/// </summary>
		[Fact]
		public void AMissionLostByDistanceStopsTheRunOnTheOverScreen()
		{
			Game.Tests.Screens.ScreenDriver.Reset(game);
			GameManager gm = RunDriver.StartRun(game, "Level/Missions/Collect");
			Runner runner = Runner.Instance;
			MissionOverScreen over = null;
			// The last argument picks the items the runner is kept away from, so the distance runs
			// out first; the limit is 2000 frames.
			Assert.True(RunDriver.PlayUntil(game, () => (over = UIManager.GetInstance<MissionOverScreen>()) != null, 2000, gpi => gpi is MissionToken || gpi is BoosterCollectible), "no over screen");
			game.Frames(2);

			Assert.True(over.transform.Find("Failed").gameObject.activeSelf);
			Assert.False(gm.CurrentMission.IsCompleted);
			Assert.False(runner.IsRunning);
			// Over 60 more frames the runner moves less than 1 unit, and no module is added.
			float z = runner.transform.position.z;
			int sections = LevGen.Modules.Count;
			game.Frames(60);
			Assert.InRange(runner.transform.position.z, z, z + 1f);
			Assert.Equal(sections, LevGen.Modules.Count);
		}

		/// <summary>A mission spawner on the track gives its item only to missions of its type.</summary>
		[Theory]
		[InlineData("Level/Missions/Collect", true)]
		[InlineData("Level/Missions/Travel", false)]
		public void MissionSpawnersSpawnTheirItemForTheirMissionType(string mission, bool spawns)
		{
			RunDriver.StartRun(game, mission);
			RunDriver.RunPastStart(game);

			// The spawned pattern is the last module. Its spawner at cell (1,0,4) resolves within
			// three frames and is gone either way.
			LevGen.Spawn(Resources.Load<Pattern>("Level/Patterns/Missions"));
			Pattern pattern = LevGen.Modules[LevGen.Modules.Count - 1].Pattern;
			game.Frames(3);

			RunnerGPI spawned = pattern.GetGpiAtCoord(new IntVector3(1, 0, 4));
			// The != null uses Unity's equality, so a destroyed token that still passes the type
			// test counts as absent.
			Assert.Equal(spawns, spawned is MissionToken && spawned != null);
			Assert.Empty(pattern.GetComponentsInChildren<MissionCollectableSpawner>());
		}
	}
}
