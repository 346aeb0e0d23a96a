using Framework.UI;
using IXSARIA;
using UnityEngine;
using Xunit;

namespace Game.Tests.Screens
{
	/// <summary>
	/// Drives the shared booted game the way a player does: screens are opened as the game opens
	/// them, and buttons are tapped by their object names.
	/// </summary>
	internal static class ScreenDriver
	{
		public static T Show<T>(BootedGame game, ViewLayers layer, IViewInfo info = null) where T : class, IView
		{
			UIManager.ShowView<T>(layer, info);
			return WaitFor<T>(game);
		}

		public static T WaitFor<T>(BootedGame game) where T : class, IView
		{
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<T>() != null && !UIManager.Transitioning), typeof(T).Name + " never showed; views: "
				+ string.Join(", ", System.Array.ConvertAll(UIManager.GetInstances<IView>(), v => v.GetType().Name)) + (UIManager.Transitioning ? " (in transition)" : ""));
			// One more frame runs the new view's Start, as before a player's first tap.
			game.Frames(1);
			return UIManager.GetInstance<T>();
		}

		public static void Tap(string name)
		{
			Assert.True(EngineLoop.Click(name), "no tap reached " + name);
		}

		public static void Tap(Component component)
		{
			Assert.True(EngineLoop.Click(component.gameObject), "no tap reached " + component.name);
		}

		/// <summary>
		/// Closes every view once the views coming and going are in place. Results left counting are skipped, and a
		/// level-up or blind bag that an earlier test left on screen is claimed and opened first, and rewards and bags left pending are given where the
		/// game gives them, on the chapter screen, and claimed and opened there, as a player does.
		/// </summary>
		public static void Reset(BootedGame game)
		{
			game.FramesUntil(() => !UIManager.Transitioning, 120);
			if (Runner() != null)
			{
				GameManager.Instance.StopGame();
			}
			// Results left counting are skipped, as a player leaving them does, so the XP the save holds is given.
			if (UIManager.GetInstance<MissionResultScreen>() != null)
			{
				EngineLoop.Click("Skip");
				game.Frames(2);
			}
			ClaimRewards(game, false);
			game.CloseAll<IView>();
			game.Frames(2);
			// The game leaves a run through its empty scene, which takes the run's objects away.
			if (Runner() != null)
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene("EmptyScene");
				game.Frames(2);
			}
			if (Pending("PendingRewards") + Pending("PendingBlindBags") > 0)
			{
				UIManager.ShowView<ChapterSelectionScreen>(ViewLayers.Main);
				ClaimRewards(game, true);
				Assert.True(Pending("PendingRewards") + Pending("PendingBlindBags") == 0, "the pending rewards were not given; views: " + string.Join(", ", System.Array.ConvertAll(UIManager.GetInstances<IView>(), v => v.GetType().Name)));
				game.CloseAll<IView>();
				game.Frames(2);
			}
		}

		/// <summary>Taps through the level-ups and blind bags on screen (and, with pending, until none is pending).</summary>
		private static void ClaimRewards(BootedGame game, bool pending)
		{
			for (int i = 0; i < 100 && ((pending && Pending("PendingRewards") + Pending("PendingBlindBags") > 0) || UIManager.GetInstance<BlindBag>() != null || UIManager.GetInstance<LevelUpScreen>() != null); i++)
			{
				EngineLoop.Click(UIManager.GetInstance<LevelUpScreen>() != null ? "Claim" : UIManager.GetInstance<AgeGateScreen>() != null ? "AgeGateConfirm" : "Tap");
				game.Frames(40);
			}
		}

		/// <summary>The number of rewards or blind bags the save holds as pending.</summary>
		internal static int Pending(string key)
		{
			return Framework.Core.Preference.ActiveProfile.HasKey(key) ? Framework.Core.Preference.ActiveProfile.GetValue<System.Collections.Generic.List<string>>(key).Count : 0;
		}

		/// <summary>Makes the first mission of the first chapter the current one, as its mission card does.</summary>
		public static void PickFirstMission()
		{
			GameManager.Instance.CurrentChapter = UserManager.Instance.GetChapterAtIndex(0);
			GameManager.Instance.CurrentMission = GameManager.Instance.CurrentChapter.Missions[0];
		}

		private static GridBasedRunner.Runner Runner()
		{
			return GridBasedRunner.Runner.Instance;
		}

		/// <summary>
		/// Opens the blind bags shown, tap by tap; after each tap the bag's clip plays out (its
		/// animation events let the next tap in, its exit state closes the screen).
		/// </summary>
		/// <returns>The XP the bags gave.</returns>
		public static int OpenBlindBags(BootedGame game)
		{
			int xp = UserManager.Instance.Xp;
			WaitFor<BlindBag>(game);
			for (int taps = 0; taps < 50 && UIManager.GetInstance<BlindBag>() != null; taps++)
			{
				Tap("Tap");
				game.Frames(40);
			}
			Assert.Null(UIManager.GetInstance<BlindBag>());
			return UserManager.Instance.Xp - xp;
		}
	}
}
