using System;
using Framework;
using Game.Tests.Run;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.SmallParts
{
	/// <summary>
	/// The parts that live on the game's assets, found running there in the booted game: the hero animator
	/// (Heroes/HeroController), the chapter cinematic (Cinematics/ChapterCinematic), the shield (Prefab/Runner), the
	/// sky box and the track decor (Prefab/SkyBox, Level/Modules/Straight); the cinematic as the tutorial met it.
	/// </summary>
	[Xunit.Collection(BootedGame.Name)]
	public class PartsOnAssetsTests : IDisposable
	{
		private readonly BootedGame game;

		public PartsOnAssetsTests(BootedGame game)
		{
			this.game = game;
		}

		public void Dispose()
		{
			RunDriver.EndRun(game);
		}

		private static bool InState(Costume costume, string state)
		{
			return costume.animator.GetCurrentAnimatorStateInfo(0).IsName(state);
		}

		[Fact]
		public void ASlideEndsInTheRunCycle_SoASlideUnderObstacleMetLaterHits_AndTheFallenHeroStaysDown()
		{
			RunDriver.StartRun(game, "Run/Plain");
			Runner runner = Runner.Instance;
			RunDriver.RunPastStart(game);
			Hero hero = runner.CurrentHero;

			EngineLoop.PressKey(KeyCode.DownArrow);
			game.Frames(2);
			Assert.True(runner.IsSlidding);
			game.Frames(40);
			Assert.False(runner.IsSlidding);
			Assert.True(InState(hero.CurrentCostume, "RunCycle"));

			RunDriver.PlaceAhead<Obstacle>("Run/Items/HighBar", 3);
			RunDriver.RunCells(game, 4);
			Assert.False(hero.IsAlive);
			game.Frames(60);
			Assert.Null(hero.CurrentCostume.VisualInstance.transform.parent);
			Assert.True(InState(hero.CurrentCostume, "Death_BodyBlock"));
		}

		/// <summary>The first chapter's cinematic, as the tutorial's play met it over the chapter's missions (seen once per session).</summary>
		[Fact]
		public void TheFirstChaptersCinematicPlayedOverItsMissions_ATapSkippedIt_AndItToreItselfDown()
		{
			Start.TutorialPlayer.Cinematic cinematic = Assert.Single(Start.TutorialPlayer.Cinematics);
			Assert.Equal(0, cinematic.Chapter);
			Assert.True(cinematic.StartedOnItsShot);
			Assert.True(cinematic.GoneAfterATap);
		}

		/// <summary>J33 and J21 too: the run takes the shield toggled on from the stock, which never goes below 0; the shield spares the hero from a wall once.</summary>
		[Fact]
		public void AShieldBoosterShowsTheShield_AndTheSkyBoxShadowAndDecorFollowTheRun()
		{
			Assert.True(game.FramesUntil(() => GameManager.Instance != null));
			int shields = BoosterInventoryManager.Instance.GetTotalBoosterType(BoostersType.SHIELD);
			// As the team screen's shield toggle does.
			GameManager.Instance.AddBooster(BoostersType.SHIELD);
			RunDriver.StartRun(game, "Run/Plain");
			Assert.Equal(System.Math.Max(0, shields - 1), BoosterInventoryManager.Instance.GetTotalBoosterType(BoostersType.SHIELD));
			Runner runner = Runner.Instance;
			MeshRenderer shield = runner.transform.Find("Visual/Shield").GetComponent<MeshRenderer>();
			Assert.True(runner.HaveShield);
			Assert.True(shield.enabled);

			RunDriver.RunPastStart(game);
			Hero hero = runner.CurrentHero;
			RunDriver.PlaceAhead<Obstacle>("Run/Items/Wall", 3);
			RunDriver.RunCells(game, 4);
			game.Frames(1);
			Assert.False(shield.enabled);
			Assert.False(runner.HaveShield);
			Assert.True(hero.IsAlive);
			Assert.Same(hero, runner.CurrentHero);

			Camera gameCamera = OverridableCamera.Instance.Camera;
			SkyBoxCamera sky = runner.GetComponentInChildren<SkyBoxCamera>();
			Assert.Equal(gameCamera.fieldOfView, sky.GetComponent<Camera>().fieldOfView);
			Assert.Equal(gameCamera.transform.rotation, sky.transform.rotation);
			Assert.Equal(0f, sky.transform.position.y);
			ShadersGlobals globals = sky.GetComponentInParent<ShadersGlobals>();
			Assert.Equal(globals.PowerCurveDefault, globals.PowerCurve.Target);

			EngineLoop.PressKey(KeyCode.UpArrow);
			game.Frames(6);
			Assert.True(runner.transform.position.y > 0.5f);
			Assert.Equal(0.05f, runner.GetComponentInChildren<CharacterShadow>().transform.position.y, 3);

			Module module = runner.CurrentModule.Next;
			Transform billboard = module.transform.Find("Decor/Billboard");
			Assert.Equal(module.transform.position + new Vector3(-8, 0, 45), billboard.position);
			Assert.True(game.FramesUntil(() => billboard.GetComponent<Animation>().isPlaying, 200), "the billboard never unfolded");
			Assert.NotEqual(Quaternion.identity, module.transform.Find("Decor/Fan").localRotation);
		}
	}
}
