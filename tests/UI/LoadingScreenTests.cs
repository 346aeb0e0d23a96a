/*
 * Checks that LoadingScreen puts a loading view on the Modal layer while the game moves to a
 * target view, with or without loading a scene, and that the target gets the same info object. It
 * also checks that ManualTransition keeps the loading view up until a given coroutine has
 * finished. The tests share the booted game and close what they open.
 */
using System.Collections;
using Framework.UI;
using IXSARIA;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.UI
{
	[Collection(BootedGame.Name)]
	public class LoadingScreenTests
	{
		private readonly BootedGame game;
		/// <summary>
		/// Set only by Work, so the test can tell whether the coroutine has run to its end.
		/// </summary>
		private bool workDone;

		public LoadingScreenTests(BootedGame game)
		{
			this.game = game;
		}

		[Theory]
		[InlineData("EmptyScene")]
		[InlineData(null)]
		public void TransitionTo_ShowsLoadingView_ThenTheTargetWithItsInfo_AndClosesTheLoadingView(string scene)
		{
			// A transition still running from an earlier test would get in the way, so the test
			// waits until none is running.
			Assert.True(game.FramesUntil(() => !UIManager.Transitioning));
			// A scene load destroys objects in the old scene, so this prop marks whether a scene
			// was loaded: it is gone only when a scene name was passed.
			var prop = new GameObject("UiSceneProp");
			var info = new ProbeInfo();
			if (scene == null)
				LoadingScreen.TransitionTo(typeof(UiTargetView), ViewLayers.Main, info, false);
			else
				LoadingScreen.TransitionTo(scene, typeof(UiTargetView), ViewLayers.Main, info);
			game.Frames(1);

			LoadingScreen loading = UIManager.GetInstance<LoadingScreen>();
			Assert.NotNull(loading);
			Assert.Equal("Modal", loading.transform.parent.name);
			// Unity's null check turns true once the loading view has been destroyed.
			Assert.True(game.FramesUntil(() => loading == null));

			UiTargetView target = UIManager.GetInstance<UiTargetView>();
			Assert.NotNull(target);
			Assert.Same(info, target.Info);
			Assert.True(target.Loaded);
			Assert.Equal(scene != null, prop == null);
			if (scene != null)
				Assert.Equal(scene, SceneManager.GetActiveScene().name);
			Object.Destroy(prop);
			game.CloseAll<UiTargetView>();
		}

		[Fact]
		public void ManualTransition_KeepsTheLoadingViewUpWhileItsCoroutineRuns()
		{
			workDone = false;
			LoadingScreen.ManualTransition(Work());
			// Two frames are fewer than Work's ten yields, so the loading view must still be up
			// and the work not yet done.
			game.Frames(2);

			LoadingScreen loading = UIManager.GetInstance<LoadingScreen>();
			Assert.NotNull(loading);
			Assert.False(workDone);
			Assert.True(game.FramesUntil(() => loading == null));
			Assert.True(workDone);
		}

		private IEnumerator Work()
		{
			// Ten null yields take ten frames before workDone is set.
			for (int i = 0; i < 10; i++)
				yield return null;
			workDone = true;
		}
	}
}
