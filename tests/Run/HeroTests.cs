using System;
using System.Collections.Generic;
using System.Linq;
using Framework.UI;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Run
{
	/// <summary>
	/// Heroes in a run (J24-J27): abilities on tap, powers from the gauge, hero switching,
	/// missiles on the grid, and Lobo's.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class HeroTests : IDisposable
	{
		private const string Plain = "Run/Plain";
		private readonly BootedGame game;

		public HeroTests(BootedGame game)
		{
			this.game = game;
		}

		public void Dispose()
		{
			RunDriver.EndRun(game);
		}

		/// <summary>Runs until the current ability's cooldown is full, as the player waits for it.</summary>
		private void WaitForAbility(Hero hero)
		{
			Assert.True(game.FramesUntil(() => hero.CurrentAbility.Cooldown.PercentReady >= 1f, 400), "the ability never recharged");
		}

		private GameManager StartWith(string heroAsset)
		{
			GameManager gm = RunDriver.StartRun(game, Plain);
			TakeHero(Resources.Load<Hero>("Heroes/" + heroAsset));
			RunDriver.RunPastStart(game);
			return gm;
		}

		/// <summary>Takes a hero of the team with the HUD's side button that shows it; one out of the team comes in as a swap does.</summary>
		private static void TakeHero(Hero hero)
		{
			HeroButton button = Array.Find(IngameHudScreen.Instance.GetComponentsInChildren<HeroButton>(), b => b.DisplayedHero == hero);
			if (button != null)
				Tap(button);
			else if (Runner.Instance.CurrentHero != hero)
				hero.Activate();
		}

		[Fact]
		public void TappingThrowsTheBatarangWhichClearsTheObstacleAheadAndItsCell()
		{
			StartWith("Batman");
			Runner runner = Runner.Instance;
			Hero batman = runner.CurrentHero;
			WaitForAbility(batman);
			Obstacle wall = RunDriver.PlaceAhead<Obstacle>("Run/Items/Wall", 6);
			SplineCoordinate cell = wall.GetComponent<SplineCoordinate>();

			EngineLoop.PressKey(KeyCode.Space);
			game.Frames(2);
			Assert.True(batman.CurrentAbility.IsInUse);
			Assert.Equal(0f, batman.CurrentAbility.Cooldown.PercentReady);
			Assert.True(game.FramesUntil(() => wall == null, 30), "the batarang missed the wall");
			Assert.Null(cell.pattern.GetGpiAtCoord(new IntVector3(cell.Binormal, cell.Height, cell.Distance)));

			game.Frames(20);
			Assert.False(batman.CurrentAbility.IsInUse);
			EngineLoop.PressKey(KeyCode.Space);
			game.Frames(2);
			Assert.False(batman.CurrentAbility.IsInUse);
			Assert.True(batman.IsAlive);
		}

		[Fact]
		public void SupermansAttractorPullsTheTokensAroundIntoTheRunner()
		{
			GameManager gm = StartWith("Superman");
			Runner runner = Runner.Instance;
			WaitForAbility(runner.CurrentHero);
			Token token = RunDriver.PlaceAhead<Token>("Level/Items/Token", 5, runner.Coord.X == 0 ? 2 : 0);

			EngineLoop.PressKey(KeyCode.Space);
			game.Frames(2);
			Assert.NotNull(token.GetComponent<Attractor>());
			Assert.True(game.FramesUntil(() => token == null, 30), "the token was never pulled in");
			Assert.Equal(1, gm.CurrentMission.Tokens);
		}

		[Fact]
		public void WonderWomansAbilityChargesTheTeamPowerGauge()
		{
			GameManager gm = StartWith("WonderWoman");
			WaitForAbility(Runner.Instance.CurrentHero);

			EngineLoop.PressKey(KeyCode.Space);
			game.Frames(2);

			Assert.Equal(10, gm.CurrentPower);
		}

		/// <summary>
		/// Cyborg's scan shuts the laser ahead once unlocked (the tutorial's play leaves it unlocked for the day as
		/// the tryout); a locked scan does nothing and the laser stays on.
		/// </summary>
		[Fact]
		public void CyborgsScanShutsTheLaserAheadOnceUnlocked()
		{
			StartWith("Cyborg");
			Hero cyborg = Runner.Instance.CurrentHero;
			bool unlocked = !cyborg.CurrentAbility.IsLocked;
			WaitForAbility(cyborg);
			LaserObstacle laser = RunDriver.PlaceAhead<LaserObstacle>("Run/Items/Laser", 8);

			EngineLoop.PressKey(KeyCode.Space);
			game.Frames(2);
			Assert.Equal(unlocked, cyborg.CurrentAbility.IsInUse);
			Assert.Equal(unlocked, game.FramesUntil(() => !laser.LaserOn, 30));
			RunDriver.RunCells(game, 10);
			Assert.Equal(unlocked, cyborg.IsAlive);
			Assert.Equal(!unlocked, laser.LaserVisual.activeSelf);
		}

		/// <summary>Fills the team's gauge with power cells picked up on the way, then taps the HUD's power button.</summary>
		private void UsePowerWithAFullGauge(GameManager gm)
		{
			for (int i = 0; i < 10 && gm.CurrentPower < gm.MaxPower; i++)
			{
				RunDriver.PlaceAhead<PowerCell>("Run/Items/PowerCell", 2);
				RunDriver.PlayUntil(game, () => false, 8);
			}
			Tap("HeroPower");
		}

		[Fact]
		public void AFullGaugeLetsSupermanFlyForTheDurationThenLandWithoutFiringOn()
		{
			GameManager gm = StartWith("Superman");
			Runner runner = Runner.Instance;
			Hero superman = runner.CurrentHero;

			UsePowerWithAFullGauge(gm);
			game.Frames(2);
			Assert.True(runner.IsFlyModeOn);
			Assert.Equal(15, runner.Coord.Y);
			Assert.True(superman.HasPowerActive);
			Assert.True(game.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<Missile>().Length > 1, 60), "no missile was fired");

			Assert.True(game.FramesUntil(() => !superman.HasPowerActive, 200), "the flight never ended");
			Assert.False(runner.IsFlyModeOn);
			Assert.Equal(0, runner.Coord.Y);
			Assert.True(superman.ActivatePower.IsInUse);
			game.Frames(120);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<Missile>());
		}

		[Fact]
		public void LeagueFuryMakesTheRunnerAnInvincibleFlyingFuryForItsDuration()
		{
			StartWith("Batman");
			Runner runner = Runner.Instance;
			Hero batman = runner.CurrentHero;
			GameObject visual = batman.CurrentCostume.VisualInstance;

			batman.UseLeagueFury();
			game.Frames(2);
			Assert.True(runner.IsInvincible);
			Assert.True(runner.IsFlyModeOn);
			Assert.False(visual.activeSelf);
			RunDriver.PlaceAhead<Obstacle>("Run/Items/Wall", 2);
			RunDriver.RunCells(game, 3);
			Assert.True(batman.IsAlive);

			Assert.True(game.FramesUntil(() => !batman.HasPowerActive, 300), "the fury never ended");
			Assert.False(runner.IsInvincible);
			Assert.True(visual.activeSelf);
		}

		[Fact]
		public void SwitchingHeroesPutsTheNewCostumeUnderTheRunner()
		{
			GameManager gm = RunDriver.StartRun(game, Plain);
			Runner runner = Runner.Instance;
			GameObject before = gm.Team[0].CurrentCostume.VisualInstance;

			gm.Team[2].Activate();
			game.Frames(2);

			Assert.Same(gm.Team[2], runner.CurrentHero);
			Assert.Same(runner.VisualTransform, gm.Team[2].CurrentCostume.VisualInstance.transform.parent);
			Assert.NotNull(gm.Team[2].CurrentCostume.animator);
			Assert.Null(before.transform.parent);
			Assert.Equal("Superhero_Landing", CurrentState(gm.Team[2].CurrentCostume.animator));
		}

		private static string CurrentState(Animator animator)
		{
			foreach (string state in new[] { "Superhero_Landing", "RunCycle", "Idle_Standing" })
			{
				if (animator.GetCurrentAnimatorStateInfo(0).IsName(state))
					return state;
			}
			return "";
		}

		/// <summary>
		/// Superman's flight drops its coin missile: in a Collect mission it lays the mission's token
		/// every few cells and coins between them.
		/// </summary>
		[Fact]
		public void InACollectMissionTheFlightsCoinMissileDropsCoinsAndMissionTokens()
		{
			GameManager gm = RunDriver.StartRun(game, "Level/Missions/Collect");
			Hero superman = Resources.Load<Hero>("Heroes/Superman");
			TakeHero(superman);
			RunDriver.RunPastStart(game);

			UsePowerWithAFullGauge(gm);
			Assert.True(game.FramesUntil(() => UnityEngine.Object.FindObjectOfType<CoinMissile>() != null, 5), "no coin missile");

			// Dropped items are picked up right behind the missile: each is counted as it shows.
			HashSet<Collectable> dropped = new HashSet<Collectable>();
			for (int frame = 0; frame < 30; frame++)
			{
				game.Frames(1);
				foreach (Collectable item in UnityEngine.Object.FindObjectsOfType<Collectable>())
					if (item.name == "Token(Clone)" || item.name == "MissionToken(Clone)")
						dropped.Add(item);
			}

			Assert.True(dropped.Count(item => item.name == "Token(Clone)") > 3, "no coins");
			Assert.True(dropped.Count(item => item.name == "MissionToken(Clone)") >= 1, "no mission token");
		}

		/// <summary>
		/// In a Reach mission Lobo waits in his cell of the Lobo pattern, engages when the runner
		/// comes near, and his bullet hits the runner in his lane.
		/// </summary>
		[Fact]
		public void LobosBulletHitsTheRunnerItReaches()
		{
			RunDriver.StartRun(game, "Level/Missions/Reach");
			Runner runner = Runner.Instance;
			Lobo lobo = null;
			Assert.True(game.FramesUntil(() => (lobo = UnityEngine.Object.FindObjectOfType<Lobo>()) != null, 300), "no Lobo on the track");
			float start = lobo.transform.position.z;
			Assert.True(start > runner.transform.position.z + lobo.ReachDistance);
			Assert.True(game.FramesUntil(() => Lobo.IsFighting, 300), "Lobo never engaged");
			Assert.InRange(lobo.transform.position.z - runner.transform.position.z, 0f, lobo.ReachDistance + 1f);
			Assert.InRange(lobo.transform.position.z, start, start + 1f);

			Hero hero = runner.CurrentHero;
			float bulletAtHit = float.MaxValue;
			global::Framework.GenericEventHandler onHit = () =>
			{
				foreach (LoboBullet bullet in UnityEngine.Object.FindObjectsOfType<LoboBullet>())
					bulletAtHit = Mathf.Min(bulletAtHit, (bullet.transform.position - runner.transform.position).magnitude);
			};
			runner.OnGetHit += onHit;
			Assert.True(game.FramesUntil(() => !hero.IsAlive, 90), "the bullet never hit");
			runner.OnGetHit -= onHit;
			Assert.True(bulletAtHit < 2f, "the hit was not Lobo's bullet");
		}
	}
}
