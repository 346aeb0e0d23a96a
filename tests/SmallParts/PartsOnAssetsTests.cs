using System;
using Framework;
using Framework.Audio;
using Framework.UI;
using Game.Tests.Run;
using Game.Tests.Screens;
using GridBasedRunner;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.SmallParts
{
	/// <summary>
	/// The parts that live on the game's assets, found running there in the booted game: the hero animator
	/// (Heroes/HeroController), the chapter cinematic (Cinematics/ChapterCinematic), the shield (Prefab/Runner), the
	/// sky box and the track decor (Prefab/SkyBox, Level/Modules/Straight).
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

		[Fact]
		public void TheFirstChaptersCinematicPlaysOverItsMissions_ATapSkipsIt_AndItTearsItselfDown()
		{
			ScreenDriver.Reset(game);
			Chapter chapter = UserManager.Instance.GetChapterAtIndex(0);
			// The list of cinematics seen lasts as long as the app: this is a new session's first visit.
			Chapter.CinematicSeenIndex.Remove(chapter.Id);
			ScreenDriver.Show<MissionSelectionScreen>(game, ViewLayers.Main, new MissionSelectionInfo(chapter));

			AudioTagRef cinematic = UnityEngine.Object.FindObjectOfType<AudioTagRef>();
			Assert.NotNull(cinematic);
			Animator cinematicAnimator = cinematic.GetComponentInChildren<Animator>();
			Assert.True(cinematicAnimator.GetCurrentAnimatorStateInfo(0).IsName("Start"));
			Assert.True(cinematicAnimator.transform.Find("Shot").gameObject.activeSelf);

			EngineLoop.MouseDown(0);
			game.Frames(2);
			EngineLoop.MouseUp(0);
			Assert.True(cinematic == null);
			game.CloseAll<IView>();
		}

		[Fact]
		public void AShieldBoosterShowsTheShield_AndTheSkyBoxShadowAndDecorFollowTheRun()
		{
			Assert.True(game.FramesUntil(() => GameManager.Instance != null));
			// As the team screen's shield toggle does.
			GameManager.Instance.AddBooster(BoostersType.SHIELD);
			RunDriver.StartRun(game, "Run/Plain");
			Runner runner = Runner.Instance;
			MeshRenderer shield = runner.transform.Find("Visual/Shield").GetComponent<MeshRenderer>();
			Assert.True(runner.HaveShield);
			Assert.True(shield.enabled);

			RunDriver.RunPastStart(game);
			RunDriver.PlaceAhead<Obstacle>("Run/Items/Wall", 3);
			RunDriver.RunCells(game, 4);
			game.Frames(1);
			Assert.False(shield.enabled);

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
