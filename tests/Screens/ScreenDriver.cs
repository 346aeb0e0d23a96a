using System.Reflection;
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
		/// Closes every view once the views coming and going are in place, the tutorial played to its end first
		/// (once per test run, see TutorialPlayer).
		/// </summary>
		public static void Reset(BootedGame game)
		{
			Start.TutorialPlayer.PlayOnce(game);
			game.FramesUntil(() => !UIManager.Transitioning, 120);
			if (Runner() != null)
			{
				GameManager.Instance.StopGame();
			}
			game.CloseAll<IView>();
			game.Frames(2);
			// Rewards left pending by an earlier test would pop up on the next chapter screen, and
			// emblems won earlier would change what a blind bag's emblem unlocks.
			foreach (string pending in new[] { "pendingRewardsId", "pendingBlindBagsId", "userEmblems" })
			{
				FieldInfo field = typeof(UserManager).GetField(pending, BindingFlags.Instance | BindingFlags.NonPublic);
				object list = field.GetValue(UserManager.Instance);
				list.GetType().GetMethod("Clear", System.Type.EmptyTypes).Invoke(list, null);
			}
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
